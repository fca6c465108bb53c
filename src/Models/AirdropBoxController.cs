/*
 * Drops a crate under a parachute at a scripted constant velocity. On its first collision it hides
 * the parachute and hands the body over to physics gravity.
 */
using UnityEngine;

namespace Assets.Scripts.Models
{
  public class AirdropBoxController : MonoBehaviour 
  {
    public GameObject ParachuteObj;
    public Rigidbody RigBody;

    private Transform _cachedTransform;
    private Vector3 _fallSpeed;
    private bool _grounded;

    private void Start ()
	  {
	    ParachuteObj.SetActive(true);
	    RigBody.useGravity = false;
	    RigBody.mass = 0f;
	    _cachedTransform = transform;

      // Each second the box sinks 4 units and drifts slightly sideways, so at 60 frames per second
      // it moves about 0.067 units down per frame.
      _fallSpeed = new Vector3(0.02f, -4f, 0.01f);
    }

    private void Update ()
    {
      if (!_grounded)
      {
        var newPos = _cachedTransform.localPosition + _fallSpeed * Time.deltaTime;
        _cachedTransform.localPosition = newPos;
      }
	  }

    private void OnCollisionEnter(Collision obj)
    {
      if (!_grounded)
      {
        _grounded = true;
        ParachuteObj.SetActive(false);
        RigBody.useGravity = true;
        RigBody.mass = 10f;
      }
    }
  }
}
