using UnityEngine;

namespace EVP
{
	/// <summary>
	/// Serializable so each wheel's settings are edited inline in the Inspector; only brake
	/// defaults to true.
	/// </summary>
	[System.Serializable]
	public class Wheel
	{
		public WheelCollider wheelCollider;         //Wheel collider object.
		public Transform wheelTransform;            //Wheel transform object.
		public bool steer = false;                  //Does this wheel apply steer angle?
		public bool drive = false;                  //Does this wheel apply drive force?
		public bool handbrake = false;              //Does this wheel apply handbrake force?
		public bool brake = true;                   //Does this wheel apply brake force?
	}
}
