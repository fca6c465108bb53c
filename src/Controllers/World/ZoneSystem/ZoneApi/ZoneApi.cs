/*
 * Base for zone components: Unity's Awake and Update forward to overridable hooks, and
 * GetRandomPointVector3 returns the origin unless overridden. Triangle picks points between three
 * vertices.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi
{
	public abstract class ZoneApi : MonoBehaviour
	{
		public virtual Vector3 GetRandomPointVector3() => Vector3.zero;

		void Awake() => OnAwake();
		void Update() => OnUpdate();
		protected virtual void OnAwake() {}
		protected virtual void OnUpdate() {}

		public struct Triangle
		{
			public Vector3 VertexA;
			public Vector3 VertexB;
			public Vector3 VertexC;

			public Vector3 GetRandomPoint()
			{
				var ab = VertexA + (VertexB - VertexA) * Random.value;
				var ac = VertexA + (VertexC - VertexA) * Random.value;
				var bc = ab + (ac - ab) * Random.value;
				return bc;
			}

			public Vector3 GetRandomPointHard()
			{
				var r1 = Random.value;
				var r2 = Random.value;

				// Square-root barycentric weights spread points uniformly over the triangle's
				// area.
				var rez = (1 - Mathf.Sqrt(r1)) * VertexA +
				          Mathf.Sqrt(r1) * (1 - r2) * VertexB +
				          r2 * Mathf.Sqrt(r1) * VertexC;
				return rez;
			}
		}
	}
}
