/*
 * Declares an empty component with no fields or methods of its own.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.Behaviours
{
	public class ImTarget : MonoBehaviour
	{
	}
}
