// Stand-in for NGUI's UIProgressBar: a 0..1 value, snapped to numberOfSteps, that runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange is running.</summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>More than 1 allows only that many evenly spaced values: 3 gives 0, 0.5 and 1.</summary>
    public int numberOfSteps;

    float mValue = 1f;

    public float value
    {
        get { return numberOfSteps > 1 ? (float)Mathf.RoundToInt(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp(value, 0f, 1f);
            if (before == this.value) return;
            UIProgressBar previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}
