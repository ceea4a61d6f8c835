/*
 * Circles the camera around the vertical axis through the world origin while enabled, accumulating
 * the yaw x every frame; GameCompleted hides the AdMob banner and re-enables the orbit.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour 
{
	public float xSpeed;
	public float distance;
	public float height;
	public float x = 0;
	public bool isEnabled = true;
	
	void Start () 
	{
		Messenger.AddListener("GameCompleted", OnGameComplete);	
	}

	void OnGameComplete ()
	{
		AdMobAndroidAdapter.Hide();
		isEnabled = true;
	}

	void Update () {
	
	}
	
	void LateUpdate () {
		
		if (!isEnabled)
		{
			return;	
		}
		
		x += xSpeed * Time.deltaTime;
		Quaternion rotation = Quaternion.Euler(0, x, 0);
		// Rotating the offset by the yaw keeps the camera at height and distance from the axis,
		// facing it.
		Vector3 position = rotation * new Vector3(0, height, -distance);
		
		transform.rotation = rotation;
		transform.position = position;
	}
}
