/*
 * On start, resizes this object's UISprite, if it has one, to pixel-perfect size.
 */
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public class MakePixelPerfect : MonoBehaviour
    {
        private void Start()
        {
            var uiSprite = gameObject.GetComponent<UISprite>();
            
            if (uiSprite != null) uiSprite.MakePixelPerfect();
        }
    }
}
