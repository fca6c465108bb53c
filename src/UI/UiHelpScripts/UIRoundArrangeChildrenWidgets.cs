/*
 * Spaces the UIWidget children of this widget evenly around a circle centred on its local origin.
 * The children's x and y are set, while their size and z are left unchanged. It runs on enable, at
 * Start, and from the component's Execute context menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    [RequireComponent(typeof(UIWidget))]
    public class UiRoundArrangeChildrenWidgets : MonoBehaviour
    {
        public int OffsetFromSideInPixels;

        private List<UIWidget> _childrenWidgets;
        private Vector2 _mainWidgetSize;

        void Start()
        {
            ModifySize();
        }

        void OnEnable()
        {
            ModifySize();
        }

        /// <summary>
        /// ContextMenu adds an Execute entry to the component's inspector menu, so the layout can
        /// be run by hand in the editor.
        /// </summary>
        [ContextMenu("Execute")]
        public void ModifySize()
        {
            RefreshChildrenWidgets();
            if (_childrenWidgets.Count == 0) return;
            RefreshWidgetsPlace();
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

        void RefreshWidgetsPlace()
        {
            _mainWidgetSize = GetComponent<UIWidget>().localSize;
            // The radius is half the smaller side of the parent plus OffsetFromSideInPixels. A
            // negative offset pulls the children inward.
            float radius = Mathf.Min(_mainWidgetSize.x, _mainWidgetSize.y)/2;
            // 6.28 is used as a full turn. With 4 children the angles are 0, 1.57, 3.14 and 4.71
            // radians, which place the children right, top, left and bottom, starting on the
            // positive x axis and going counter-clockwise.
            float angleDiff = 6.28f/_childrenWidgets.Count;
            float currentAngle = 0;
            foreach (var childrenWidget in _childrenWidgets)
            {
                var localPos = childrenWidget.transform.localPosition;
                localPos.x = (radius + OffsetFromSideInPixels)*Mathf.Cos(currentAngle);
                localPos.y = (radius + OffsetFromSideInPixels)*Mathf.Sin(currentAngle);
                childrenWidget.transform.localPosition = localPos;
                currentAngle += angleDiff;
            }
        }
    }
}
