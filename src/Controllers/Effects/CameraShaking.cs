/*
 * Tilts a camera about its local Z axis along a curve for a short burst after Shake, stepping once
 * per frame, so the burst's length depends on frame rate.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Effects
{
    public class CameraShaking : MonoBehaviour
    {

        public Camera ShakedCamera;
        public AnimationCurve Curve;
        public bool _shake = false;
        [Range(0f, 2f)]
        public float speed = 1.0f;
        private float x;
        private float val;

        void Update()
        {

            if (_shake)
            {
                // Clearing the flag here still lets this frame apply one more sample, and the last
                // tilt is left in place afterwards.
                if (x >= 1)
                {
                    _shake = false;
                }

                x += 0.1f;
                val = Curve.Evaluate(x * speed);

                Vector3 currentRot = ShakedCamera.transform.localEulerAngles;
                ShakedCamera.transform.localEulerAngles = new Vector3(currentRot.x, currentRot.y, val);
            }
            else
            {
                x = 0;
            }
        }

        public void Shake()
        {
            this._shake = true;
        }

    }
}
