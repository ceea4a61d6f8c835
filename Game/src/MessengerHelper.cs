using UnityEngine;
 
public sealed class MessengerHelper : MonoBehaviour
{
	private void Awake()
	{
		// Keeps this object across scene loads.
		DontDestroyOnLoad(gameObject);
	}
 
	/// <summary>
	/// This clears every Messenger listener at once.
	/// </summary>
	public void OnDisable()
	{
		// clean up our delegates so we dont break on scene changes
		Messenger.Cleanup();
	}
}
