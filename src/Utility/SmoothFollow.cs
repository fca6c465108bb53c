/*
 * Moves this object behind and above a target, easing its yaw and height toward the target's, and
 * then turns it to face the target.
 */
using UnityEngine;

namespace Assets.Scripts.Utility {
	public class SmoothFollow : MonoBehaviour {

		[SerializeField] private Transform target;
		[SerializeField] private float rotationDamping;
		[SerializeField] private float heightDamping;
		
		[SerializeField] private float distance = 10.0f;
		[SerializeField] private float height = 5.0f;

		void Start () {
		}
		
		/// <summary>
		/// Nothing runs until a target is set.
		/// </summary>
		void LateUpdate () {
			if (!target)
				return;

			// Calculate the current rotation angles
			float wantedRotationAngle = target.eulerAngles.y;
			float wantedHeight = target.position.y + height;

			float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;

			// Each frame covers rotationDamping*deltaTime of the remaining gap. With damping 2 at
			// 60 fps that is about 3% of the gap per frame, so larger values follow faster.
			// LerpAngle takes the short way round across 360.
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

			var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

			transform.position = target.position;
			// The position starts at the target and moves back by distance along the smoothed yaw.
			// It does not use the target's own facing.
			transform.position -= currentRotation * Vector3.forward * distance;

			// Only the height is replaced with the smoothed value, so the horizontal distance
			// stays fixed while the height lags.
			transform.position = new Vector3 (transform.position.x,currentHeight,transform.position.z);
			transform.LookAt (target);
		}
	}
}
