/*
 * Gives one camera its own linear fog. Before the camera renders, it saves the global fog settings
 * and replaces them with this component's values. After rendering, it restores them so other
 * cameras keep the scene's fog. OnPreRender and OnPostRender are camera callbacks, which is why a
 * Camera component is required.
 */
using UnityEngine;

namespace Assets.Scripts.Tools
{
	[AddComponentMenu("Rendering/CameraFogLayer"), RequireComponent(typeof(Camera))]
	public class CameraFogLayer : MonoBehaviour
	{
		public Color FogColor;

		public float FogStartDistance;

		public float FogEndDistance;

		private bool _previousFogState;

		private float _prevFogStartDist;

		private float _prevFogEndDist;

		private Color _prevFogColor;

		private FogMode _prevFogMode;

		private void OnPreRender()
		{
			// Values must be saved before being overwritten, since OnPostRender restores exactly
			// these fields.
			this._previousFogState = RenderSettings.fog;
			// Fog is switched on only while this component is enabled.
			RenderSettings.fog = base.enabled;
			this._prevFogStartDist = RenderSettings.fogStartDistance;
			this._prevFogEndDist = RenderSettings.fogEndDistance;
			this._prevFogColor = RenderSettings.fogColor;
			this._prevFogMode = RenderSettings.fogMode;
			RenderSettings.fogStartDistance = this.FogStartDistance;
			RenderSettings.fogEndDistance = this.FogEndDistance;
			RenderSettings.fogColor = this.FogColor;
			RenderSettings.fogMode = FogMode.Linear;
		}

		private void OnPostRender()
		{
			RenderSettings.fog = this._previousFogState;
			RenderSettings.fogStartDistance = this._prevFogStartDist;
			RenderSettings.fogEndDistance = this._prevFogEndDist;
			RenderSettings.fogColor = this._prevFogColor;
			RenderSettings.fogMode = this._prevFogMode;
		}
	}
}
