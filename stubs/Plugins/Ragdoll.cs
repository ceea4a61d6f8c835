// Stand-in for the ragdoll swap script (outside code that can't be had): it puts a copy of a ragdoll
// where the body is. Not the real library; see README.md.
using UnityEngine;

#pragma warning disable CS8981 // the game calls the class by this lower-case name
public class clsragdollify : MonoBehaviour
{
	/// <summary>The ragdoll to copy, kept switched off in the scene; set by the scene. It has a child
	/// named "Bip001".</summary>
	public Transform ragdoll;

	/// <summary>The copy made by the last swap.</summary>
	public Transform instantiatedRagDoll;

	/// <summary>Puts a switched-on copy of the ragdoll at this object's position and rotation.</summary>
	public void metgoragdoll()
	{
		Transform copy = (Transform)Instantiate(ragdoll, transform.position, transform.rotation);
		copy.gameObject.SetActiveRecursively(true);
		instantiatedRagDoll = copy;
	}
}
