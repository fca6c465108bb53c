/*
 * Shows a random loading tip on each enable. Keys run from tip_text_0 to tip_text_11, because the
 * integer Random.Range excludes its upper bound.
 */
using UnityEngine;


namespace Assets.Scripts.UI.LoadingUi
{
    public class TipTextController : MonoBehaviour
    {
        public UILabel TipText;

        private const int TipsCount = 12;

        void OnEnable()
        {
            TipText.text = Localization.Get("tip_text_" + Random.Range(0, TipsCount));
        }
    }
}
