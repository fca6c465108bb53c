/*
 * Integer 2D vector for UI code, with add, subtract, scale and equality operators.
 */
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x + b.x, a.y + b.y);
        }

        /// <summary>
        /// Vector2 parts are cast to int, truncating toward zero: (3,4) plus (1.9,-1.9) gives
        /// (4,3).
        /// </summary>
        public static IntVector2 operator +(IntVector2 a, Vector2 b)
        {
            return new IntVector2(a.x + (int)b.x, a.y + (int)b.y);
        }

        public static IntVector2 operator -(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x - b.x, a.y - b.y);
        }

        public static IntVector2 operator -(IntVector2 a, Vector2 b)
        {
            return new IntVector2(a.x - (int)b.x, a.y - (int)b.y);
        }

        public static IntVector2 operator *(IntVector2 a, int b)
        {
            return new IntVector2(a.x * b, a.y * b);
        }

        /// <summary>
        /// Two vectors are equal when both components match.
        /// </summary>
        public static bool operator ==(IntVector2 a, IntVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(IntVector2 a, IntVector2 b)
        {
            return a.x != b.x || a.y != b.y;
        }

        private int sqrMagnitude
        {
            // For (3,4) this is 25.
            get { return x * x + y * y; }
        }
    }
}
