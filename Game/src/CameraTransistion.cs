/*
 * While moving is set, eases the position and rotation toward target on each physics step, and
 * clears moving once within 1 unit; DiveMananger sets target and moving to start a move.
 */
using UnityEngine;

public class CameraTransistion : MonoBehaviour 
{
	public Transform target;
	public float speed;
	public bool moving = false;
	
	// Use this for initialization
	void Start () 
	{
		;	
	}
	
	
	
	void FixedUpdate () 
	{
		if (moving)
		{
			// move the camera into position
			if (Vector3.Distance(gameObject.transform.position, target.position) < 1.0f)
			{
				moving = false;
				return;
			}
			// Each step covers a fixed fraction of the remaining gap, so the approach slows near
			// the target: with speed 2 and a 0.02 s step, 4% of it.
			transform.position = Vector3.Lerp(transform.position, target.position, speed * Time.deltaTime);
			transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, speed * Time.deltaTime);
			
			if (Vector3.Distance(gameObject.transform.position, target.position) < 1.0f)
			{
				moving = false;
			}
		}
	}
}
