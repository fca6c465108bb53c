/*
 * Plain settings holder for a player camera mode: draw distances, where fog starts as a
 * percentage, fog and background colors, and clear flags.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerCameraModes
{
	public class PlayerCameraModeBase
	{
		public float MainDrawDistance;

		public float FarDrawDistance;

		public float DistPercentWhenStartFog;

		public bool IsFogColorControlledFromOutside;

		public Color FogColor;

		public Color BackgroundColor;

		public CameraClearFlags CamClearFlags;

		public CameraClearFlags LongDistCamClearFlags;
	}
}
