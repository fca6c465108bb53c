/*
 * Static helpers for UI and debugging: resize an NGUI sprite to a target height while keeping its
 * aspect ratio and an optional width cap, format a duration as hours, minutes and seconds, clamp a
 * float to [-1, 1], interpolate between ints, and draw a wireframe cube. The members share no
 * state; the float-seconds formatter converts to a TimeSpan and delegates to the TimeSpan
 * overload.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public static class GameHelper
    {
        /// <summary>
        /// Sets the sprite size by its height and does not make it bigger than the maximum allowed width.
        /// </summary>
        /// <param name="sprite">The sprite to resize</param>
        /// <param name="height">The new height for the sprite</param>
        /// <param name="maxWidth">The maximum allowed width.</param>
        public static void SetSpriteSizeByHeight(this UISprite sprite, int height, int maxWidth = 0)
        {
            // Resets to the pixel-perfect size first, so the ratio below comes from that size
            // rather than from any earlier resize.
            sprite.MakePixelPerfect();

            // Scale factor for the width; for example, a pixel-perfect 100x50 sprite with height
            // 100 gives asp 2 and a width of 200.
            float asp = (float) height / sprite.height;

            sprite.height = height;
            sprite.width = (int) (sprite.width * asp);

            // A maxWidth of zero or less turns the cap off. Continuing the example, maxWidth 150
            // gives newAsp 1.33, width 150 and height 75, which keeps the ratio.
            if (maxWidth > 0 && sprite.width > maxWidth)
            {
                var newAsp = (float) sprite.width / maxWidth;
                sprite.width = maxWidth;
                sprite.height = (int) (sprite.height / newAsp);
            }
        }

        public static string GetLocalizedTimeSpan(TimeSpan timeSpan)
        {
            // Whole days are counted in the hours, so 25 hours shows as "h: 25".
            return $"h: {(int)timeSpan.TotalHours} m: {timeSpan.Minutes} s: {timeSpan.Seconds}";
        }

        public static string GetLocalizedTimeSpan(float seconds)
        {
            // 3725 seconds becomes 1 hour, 2 minutes and 5 seconds, shown as "h: 1 m: 2 s: 5".
            var timeSpan = TimeSpan.FromSeconds(seconds);
            return GetLocalizedTimeSpan(timeSpan);
        }

        /// <summary>
        /// Makes sure the value is between -1 and one. 
        /// </summary>
        public static float ConstrainToPlusMinusOne(float inputValue)
        {
            // A NaN input fails both comparisons and is returned unchanged.
            if (inputValue < -1.0f) inputValue = -1.0f;
            if (inputValue > 1.0f) inputValue = 1.0f;
            return inputValue;
        }

        public static int InterpolateIntValue(int fromValue, int toValue, float interpolation)
        {
            // The product is truncated toward zero, so going from 10 to 20 at 0.25 gives 12. When
            // fromValue is greater than toValue, fromValue is returned whatever the interpolation.
            return (fromValue <= toValue) ? fromValue + (int) (interpolation*(toValue - fromValue)) : fromValue;
        }

        public static void DrawLinedCube(Vector3 pos, float size, Color color)
        {
            // Each corner lies halfSize from pos on every axis, so a size of 2 spans pos-1 to
            // pos+1.
            var halfSize = size/2.0f;

            // The four vertical edges joining the bottom corners to the top corners.
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize),
                new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize),
                new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize),
                new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize),
                new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize), color);

            // The four edges of the top face, drawn as a closed loop.
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize),
                new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize),
                new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize),
                new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize),
                new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize), color);

            // The four edges of the bottom face, in the same order as the top.
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize),
                new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize),
                new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize),
                new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize),
                new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize), color);
        }
    }
}
