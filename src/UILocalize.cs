/*
 * NGUI component that replaces a widget's text or sprite with the localized value for a key, on
 * Start and on every later enable.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Localize")]
[RequireComponent(typeof(UIWidget))]
public class UILocalize : MonoBehaviour {

    public string key;

    private bool mStarted;

    /// <summary>
    /// Empty values change nothing. A label that serves as the label of an enclosing UIInput gets
    /// the value as its default text instead of its text; a sprite takes the value as its sprite
    /// name and is resized to pixel-perfect.
    /// </summary>
    public string value {
        set {
            if(!string.IsNullOrEmpty(value)) {
                UIWidget widget = GetComponent<UIWidget>();
                UILabel label = widget as UILabel;
                UISprite sprite = widget as UISprite;

                if(label != null) {
                    UIInput input = NGUITools.FindInParents<UIInput>(label.gameObject);
                    if(input != null && input.label == label)
                        input.defaultText = value;
                    else
                        label.text = value;
                } else if(sprite != null) {
                    sprite.spriteName = value;
                    sprite.MakePixelPerfect();
                }
            }
        }
    }

    /// <summary>
    /// Before Start has run, enabling skips localization so that Start performs the first pass.
    /// </summary>
    private void OnEnable() {
        if(mStarted)
            OnLocalize();
    }

    private void Start() {
        mStarted = true;
        OnLocalize();
    }

    private void OnLocalize() {
        // With no key set, the label's current text becomes the key and stays stored for later
        // passes.
        if(string.IsNullOrEmpty(key)) {
            UILabel label = GetComponent<UILabel>();
            if(label != null)
                key = label.text;
        }

        if(!string.IsNullOrEmpty(key))
            value = Localization.Get(key);
    }
}
