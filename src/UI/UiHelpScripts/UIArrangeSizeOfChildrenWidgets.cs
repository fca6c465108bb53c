/*
 * Lays out the UIWidget children of this widget in equal cells that fill the parent's local size,
 * as one row, one column or a grid. ModifySize runs on each enable and again at Start. Each run
 * rebuilds the child list, computes one cell size, then dispatches to a placement routine by
 * MaxInRow and WidgetsArrangementType. Every placement routine centres the cells on the parent's
 * local origin, gives every child the cell size, and writes its x and y while keeping its z.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    [RequireComponent(typeof(UIWidget))]
    public class UiArrangeSizeOfChildrenWidgets : MonoBehaviour
    {
        /// <summary>
        /// Horizontal fills rows left to right; any other value fills columns top to bottom.
        /// </summary>
        public ArrangementType WidgetsArrangementType;
        /// <summary>
        /// Zero or negative means a single line holding all children. A positive value is the cell
        /// count per row (Horizontal) or per column (otherwise).
        /// </summary>
        public int MaxInRow;

        private List<UIWidget> _childrenWidgets;
        private Vector2 _mainWidgetSize;
        private Vector2 _gridWidgetSize;
        /// <summary>
        /// Row or column count, set only in the grid branch of RecalculateWidgetsSize and read by
        /// the grid placers.
        /// </summary>
        private int _linesCount;

        void Start()
        {
            ModifySize();
        }

        void OnEnable()
        {
            ModifySize();
        }

        public void ModifySize()
        {
            RefreshChildrenWidgets();
            // Returning here with no children also keeps RecalculateWidgetsSize from dividing by a
            // zero count.
            if (_childrenWidgets.Count == 0) return;
            RecalculateWidgetsSize();
            RefreshWidgetsPlaceAndSize();
        }

        void RefreshChildrenWidgets()
        {
            _childrenWidgets = new List<UIWidget>();

            for (var i = 0; i < transform.childCount; i++)
            {
                var childTransform = transform.GetChild(i);
                var childWidget = childTransform.GetComponent<UIWidget>();
                if (childWidget != null)
                    _childrenWidgets.Add(childWidget);
            }
        }

        void RecalculateWidgetsSize()
        {
            _mainWidgetSize = GetComponent<UIWidget>().localSize;
            // In single-line mode the parent's length is split evenly along the arrangement axis,
            // and each cell gets the parent's full size on the other axis.
            if (MaxInRow <= 0)
                if (WidgetsArrangementType == ArrangementType.Horizontal)
                    _gridWidgetSize = new Vector2(_mainWidgetSize.x / _childrenWidgets.Count, _mainWidgetSize.y);
                else
                    _gridWidgetSize = new Vector2(_mainWidgetSize.x, _mainWidgetSize.y / _childrenWidgets.Count);
            else
            {
                // Example: 7 children with MaxInRow 3 gives ceil(7/3) = 3 lines. A Horizontal grid
                // on a 300x300 parent then gets 100x100 cells.
                _linesCount = Mathf.CeilToInt((float) _childrenWidgets.Count/(float) MaxInRow);
                if (WidgetsArrangementType == ArrangementType.Horizontal)
                    _gridWidgetSize = new Vector2(_mainWidgetSize.x/MaxInRow, _mainWidgetSize.y/_linesCount);
                else
                    _gridWidgetSize = new Vector2(_mainWidgetSize.x/_linesCount, _mainWidgetSize.y/MaxInRow);
            }
        }

        void RefreshWidgetsPlaceAndSize()
        {
            if (MaxInRow <= 0)
                if (WidgetsArrangementType == ArrangementType.Horizontal)
                    PlaceSingleLineHorizontal();
                else
                    PlaceSingleLineVertical();
            else if (WidgetsArrangementType == ArrangementType.Horizontal)
                PlaceMultipleLinesHorizontal();
            else
                PlaceMultipleLinesVertical();
        }

        void PlaceSingleLineHorizontal()
        {
            float currentPosX = 0;
            // The first centre is half the line's span from the origin. With 4 children and
            // 100-wide cells, -100*(2-0.5) = -150, giving -150, -50, 50, 150. With 3 children,
            // -100*1 = -100, giving -100, 0, 100.
            if (_childrenWidgets.Count%2 == 0)
                currentPosX = -_gridWidgetSize.x*(_childrenWidgets.Count/2 - 0.5f);
            else
                currentPosX = -_gridWidgetSize.x*((_childrenWidgets.Count - 1)/2);
            foreach (var childrenWidget in _childrenWidgets)
            {
                // Dimensions are truncated to int, so a 33.3 cell becomes 33 wide while positions
                // keep the fractional step.
                childrenWidget.SetDimensions((int) _gridWidgetSize.x, (int) _gridWidgetSize.y);
                var localPos = childrenWidget.transform.localPosition;
                localPos.x = currentPosX;
                localPos.y = 0;
                childrenWidget.transform.localPosition = localPos;
                currentPosX += _gridWidgetSize.x;
            }
        }

        void PlaceSingleLineVertical()
        {
            float currentPosY = 0;
            // Same centring as the horizontal case, but it starts above the origin and steps
            // downward, so the first child is on top.
            if (_childrenWidgets.Count%2 == 0)
                currentPosY = _gridWidgetSize.y*(_childrenWidgets.Count/2 - 0.5f);
            else
                currentPosY = _gridWidgetSize.y*((_childrenWidgets.Count - 1)/2);
            foreach (var childrenWidget in _childrenWidgets)
            {
                childrenWidget.SetDimensions((int) _gridWidgetSize.x, (int) _gridWidgetSize.y);
                var localPos = childrenWidget.transform.localPosition;
                localPos.y = currentPosY;
                localPos.x = 0;
                childrenWidget.transform.localPosition = localPos;
                currentPosY -= _gridWidgetSize.y;
            }
        }

        void PlaceMultipleLinesHorizontal()
        {
            float currentPosX = 0;
            float currentPosY = 0;
            if (MaxInRow%2 == 0)
                currentPosX = -_gridWidgetSize.x*(MaxInRow/2 - 0.5f);
            else
                currentPosX = -_gridWidgetSize.x*((MaxInRow - 1)/2);
            // Rows are centred vertically with the same even/odd rule as the columns, using the
            // line count.
            if (_linesCount%2 == 0)
                currentPosY = _gridWidgetSize.y*(_linesCount/2 - 0.5f);
            else
                currentPosY = _gridWidgetSize.y*((_linesCount - 1)/2);
            float firstXPos = currentPosX;
            int inLineCounter = 0;
            foreach (var childrenWidget in _childrenWidgets)
            {
                inLineCounter++;
                childrenWidget.SetDimensions((int) _gridWidgetSize.x, (int) _gridWidgetSize.y);
                var localPos = childrenWidget.transform.localPosition;
                localPos.x = currentPosX;
                localPos.y = currentPosY;
                childrenWidget.transform.localPosition = localPos;
                // After MaxInRow widgets the next row starts back at the left column, one cell
                // lower. A partial last row therefore starts at the left edge.
                if (inLineCounter == MaxInRow)
                {
                    currentPosX = firstXPos;
                    currentPosY -= _gridWidgetSize.y;
                    inLineCounter = 0;
                }
                else
                    currentPosX += _gridWidgetSize.x;
            }
        }

        void PlaceMultipleLinesVertical()
        {
            float currentPosX = 0;
            float currentPosY = 0;
            if (_linesCount%2 == 0)
                currentPosX = -_gridWidgetSize.x*(_linesCount/2 - 0.5f);
            else
                currentPosX = -_gridWidgetSize.x*((_linesCount - 1)/2);
            if (MaxInRow%2 == 0)
                currentPosY = _gridWidgetSize.y*(MaxInRow/2 - 0.5f);
            else
                currentPosY = _gridWidgetSize.y*((MaxInRow - 1)/2);
            float firstYPos = currentPosY;
            int inLineCounter = 0;
            foreach (var childrenWidget in _childrenWidgets)
            {
                inLineCounter++;
                childrenWidget.SetDimensions((int) _gridWidgetSize.x, (int) _gridWidgetSize.y);
                var localPos = childrenWidget.transform.localPosition;
                localPos.x = currentPosX;
                localPos.y = currentPosY;
                childrenWidget.transform.localPosition = localPos;
                // Here each line is a column: after MaxInRow widgets, placement goes back to the
                // top row and moves one cell right.
                if (inLineCounter == MaxInRow)
                {
                    currentPosY = firstYPos;
                    currentPosX += _gridWidgetSize.x;
                    inLineCounter = 0;
                }
                else
                    currentPosY -= _gridWidgetSize.y;
            }
        }
    }
}
