/*
 * Shows a message on a label for three seconds. ShowLogText sets the text and the timer, and
 * Update counts the timer down and then keeps the label cleared.
 */
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public class ConsoleLogger : MonoBehaviour
    {
        /// <summary>
        /// On first access, finds the object named "ConsoleOutput" and caches its logger.
        /// </summary>
        public static ConsoleLogger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.Find("ConsoleOutput").GetComponent<ConsoleLogger>();
                }
                return _instance;
            }
        }
        
        public UILabel ConsoleOutput;

        private static ConsoleLogger _instance;

        private float _textShowTime;
        
        public void ShowLogText(string text)
        {
            if (ConsoleOutput == null)
                return;

            ConsoleOutput.text = text;
            ConsoleOutput.enabled = true;

            // Each new message restarts the full three-second countdown.
            _textShowTime = 3f;
        }

        private void Update()
        {
            if (_textShowTime > 0) _textShowTime -= Time.deltaTime;
            else
                ConsoleOutput.text = string.Empty;
        }
    }
}
