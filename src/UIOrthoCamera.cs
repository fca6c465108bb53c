/*
 * Keeps an NGUI orthographic camera's size at half its viewport's pixel height times its vertical
 * world scale, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
public class UIOrthoCamera : MonoBehaviour
{
	Camera mCam;
	Transform mTrans;

	// Use this for initialization
	void Start ()
	{
		mCam = GetComponent<Camera>();
		mTrans = transform;
		mCam.orthographic = true;
	}

	// Update is called once per frame
	void Update ()
	{
		float screenY = mCam.rect.yMin * Screen.height;
		float screenHeight = mCam.rect.yMax * Screen.height;
		// A full-screen rect at 1080 pixels and scale 1 gives 540.
		float orthoSize = (screenHeight - screenY) * 0.5f * mTrans.lossyScale.y;
		if (!Mathf.Approximately(mCam.orthographicSize, orthoSize)) mCam.orthographicSize = orthoSize;
	}
}
