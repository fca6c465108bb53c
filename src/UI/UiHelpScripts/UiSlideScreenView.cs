/*
 * Lays slots out on horizontal pages inside a scroll view. Each page is a UIGrid holding at most
 * six slots in rows of three, placed one view width to the right of the page before it. AddSlot
 * fills the first page that has room or creates a new one. Once all slots are in, InitPageSelector
 * shows page buttons when there are two or more pages. Initialize must run first, because it wires
 * the center-on-child script to the page selector, and SelectPage and CenterOn spring the panel to
 * a chosen page.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public class UiSlideScreenView : MonoBehaviour
    {
        public GameObject Root;
        public UIScrollView ScrollView;
        public GameObject ScreenActivateButton;
        public UiPageSelector PageSelector;

        private GameManager _gameManager;

        /// <summary>
        /// Six slots per page in rows of three give two rows per page.
        /// </summary>
        private const int MAX_SLOTS_IN_GRID = 6;
        private const int MAX_SLOTS_IN_LINE = 3;

        /// <summary>
        /// This is the slot size. The grid adds the offsets as spacing, so each cell is 510 by 380.
        /// </summary>
        private const int CELL_WIDTH = 480;
        private const int CELL_HEIGHT = 360;
        
        private const int CELL_WIDTH_OFFSET = 30;
        private const int CELL_HEIGHT_OFFSET = 20;

        /// <summary>
        /// Maps each page grid to the slots placed on it. The number of keys is the page count.
        /// </summary>
        private Dictionary<UIGrid, List<GameObject>> _screens = new Dictionary<UIGrid, List<GameObject>>();

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;

            if (ScreenActivateButton != null)
                UIEventListener.Get(ScreenActivateButton).onClick += OnButtonClicked;

            var centerOnScript = ScrollView.GetComponentInChildren<UICenterOnChild>();
            centerOnScript.CenterOnChildByIndex += PageSelector.SetActiveButton;
        }

        public void InitPageSelector()
        {
            var centerOnScript = ScrollView.GetComponentInChildren<UICenterOnChild>();
            // Read first so that the page centered at the start is the one highlighted.
            var currentPage = centerOnScript.GetClosestChildIndex();

            if (GetPagesCount() > 1)
            {
                PageSelector.Initialize(this);
                PageSelector.SetActiveButton(currentPage);
            }
            else
            {
                PageSelector.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// For example, when an eighth slot arrives, page 0 already holds six, so a new page is
        /// created and the slot becomes its first member, bringing the page count to 2.
        /// </summary>
        public void AddSlot(GameObject slotGo)
        {
            if (!PlaceToFirstEmptyPlace(slotGo))
            {
                var emptyScreen = CreateEmptyScreen();

                _screens[emptyScreen].Add(slotGo);

                // These are the same placement steps as in PlaceToFirstEmptyPlace: set the parent,
                // resize, set the scroll target, then reposition the grid.
                slotGo.transform.parent = emptyScreen.transform;

                var widget = slotGo.GetComponent<UIWidget>();
                
                if (widget != null)
                    widget.SetDimensions(CELL_WIDTH, CELL_HEIGHT);

                var scrollView = slotGo.GetComponent<UIDragScrollView>();

                if (scrollView != null)
                    scrollView.scrollView = ScrollView;

                emptyScreen.Reposition();
            }
        }

        public int GetPagesCount()
        {
            return _screens.Count;
        }

        /// <summary>
        /// Walks the pages in the dictionary's enumeration order until it reaches the index. An
        /// index at or past the page count does nothing.
        /// </summary>
        public void SelectPage(int pageIndex)
        {
            var current = 0;

            foreach (var screen in _screens)
            {
                if (current == pageIndex)
                {
                    CenterOn(screen.Key.transform);
                    break;
                }
                current++;
            }
        }

        /// <summary>
        /// Returns false when there are no pages yet or every page is full.
        /// </summary>
        private bool PlaceToFirstEmptyPlace(GameObject objectToPlace)
        {
            foreach (var screen in _screens)
            {
                if (screen.Value.Count < MAX_SLOTS_IN_GRID)
                {
                    screen.Value.Add(objectToPlace);
                    objectToPlace.transform.parent = screen.Key.transform;

                    var widget = objectToPlace.GetComponent<UIWidget>();

                    if (widget != null)
                        widget.SetDimensions(CELL_WIDTH, CELL_HEIGHT);


                    var scrollView = objectToPlace.GetComponent<UIDragScrollView>();

                    if (scrollView != null)
                        scrollView.scrollView = ScrollView;

                    screen.Key.Reposition();

                    return true;
                }
            }

            return false;
        }

        private UIGrid CreateEmptyScreen()
        {
            var currentScreens = _screens.Count;

            // The page is named by its index, for example screen_2.
            var emptyScreenGo = new GameObject("screen_" + currentScreens);
            var emptyScreen = emptyScreenGo.AddComponent<UIGrid>();
            emptyScreen.arrangement = UIGrid.Arrangement.Horizontal;
            emptyScreen.maxPerLine = MAX_SLOTS_IN_LINE;
            emptyScreen.cellWidth = CELL_WIDTH + CELL_WIDTH_OFFSET;
            emptyScreen.cellHeight = CELL_HEIGHT + CELL_HEIGHT_OFFSET;
            emptyScreen.pivot = UIWidget.Pivot.Center;
            emptyScreen.sorting = UIGrid.Sorting.Alphabetic;

            emptyScreenGo.transform.parent = Root.transform;
            emptyScreenGo.transform.localScale = Vector3.one;

            var widget = emptyScreenGo.AddComponent<UIWidget>();
            var viewSize = ScrollView.panel.GetViewSize();
            // Each page widget spans the panel's visible area.
            widget.SetDimensions((int) viewSize.x, (int) viewSize.y);

            // For example, with a view width of 1600, page 2 sits at x 3200, so scrolling one view
            // width moves one page.
            emptyScreenGo.transform.localPosition = new Vector3(currentScreens * viewSize.x, 0, 0);

            _screens[emptyScreen] = new List<GameObject>();

            return emptyScreen;
        }

        public void Enable()
        {
            ScrollView.gameObject.SetActive(true);
        }

        public void Disable()
        {
            ScrollView.gameObject.SetActive(false);
        }

        #region Private Methods

        private void OnButtonClicked(GameObject go)
        {
        }

        /// <summary>
        /// Works out the target's offset from the given center in panel-local space, zeroing z and
        /// any axis the scroll view cannot move. It then springs the panel by that offset at
        /// strength 6.
        /// </summary>
        private void CenterOn(Transform target, Vector3 panelCenter)
        {
            if (ScrollView != null && ScrollView.panel != null)
            {
                var panelTrans = ScrollView.panel.cachedTransform;
                var go = target.gameObject;

                var worldRelativeToView = panelTrans.InverseTransformPoint(target.position);
                var panelCenterRelative = panelTrans.InverseTransformPoint(panelCenter);

                var offset = worldRelativeToView - panelCenterRelative;

                if (!ScrollView.canMoveHorizontally)
                    offset.x = 0;

                if (!ScrollView.canMoveVertically)
                    offset.y = 0;

                offset.z = 0;


                var sp = SpringPanel.Begin(ScrollView.panel.cachedGameObject, panelTrans.localPosition - offset, 6f);
                // Clears any finish callback the spring panel still holds.
                sp.onFinished = null;
            }
        }

        public void CenterOn(Transform target)
        {
            if (ScrollView != null && ScrollView.panel != null)
            {
                var corners = ScrollView.panel.worldCorners;
                // Corners 0 and 2 are opposite corners, so their midpoint is the center. For
                // example, corners at (-2,-1) and (2,1) give (0,0).
                var panelCenter = (corners[2] + corners[0]) * .5f;
                CenterOn(target, panelCenter);
            }
        }

        #endregion
    }
}
