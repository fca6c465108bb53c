/*
 * Cycles through a set of objects, activating only one at a time and showing its name on a
 * GUIText.
 */
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public class SimpleActivatorMenu : MonoBehaviour
    {
        public GUIText camSwitchButton;
        public GameObject[] objects;

        private int m_CurrentActiveObject;


        private void OnEnable()
        {
            // active object starts as the first one
            m_CurrentActiveObject = 0;
            // objects must be non-empty and camSwitchButton assigned. Enabling resets the index
            // and the label but does not change which objects are active.
            camSwitchButton.text = objects[m_CurrentActiveObject].name;
        }


        public void NextCamera()
        {
            // Wraps around: with 3 objects, index 2 goes back to 0.
            int nextactiveobject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

            for (int i = 0; i < objects.Length; i++)
            {
                // Every object is set active or inactive so that exactly the chosen one is active.
                objects[i].SetActive(i == nextactiveobject);
            }

            m_CurrentActiveObject = nextactiveobject;
            camSwitchButton.text = objects[m_CurrentActiveObject].name;
        }
    }
}
