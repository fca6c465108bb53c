using UnityEngine;

namespace EVP
{
	///This script manages ground materials.
	public class GroundMaterialManager : MonoBehaviour
	{
		public GroundMaterial[] groundMaterials = new GroundMaterial[0]; 	//Ground materials array.

		//Get a groundMaterial from an array of groundMaterials by passing the equivalent physicsMaterial value.
		public GroundMaterial GetGroundMaterial (PhysicMaterial physicMaterial)
		{
			// Compares PhysicMaterial by reference; the first match wins, so later duplicates are
			// never returned. Null when nothing matches or the array is empty.
			for (int i = 0, l = groundMaterials.Length; i < l; i++) {
				if (groundMaterials [i].physicMaterial == physicMaterial) {
					return groundMaterials [i];
				}
			}
			return null;
		}
	}
}
