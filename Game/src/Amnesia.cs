using UnityEngine;

public class Amnesia : MonoBehaviour {

	private Shader shader;
	bool button;
	
	// Use this for initialization
	void Awake () {
		shader = Shader.Find("Aubergine/Replacement/Amnesia");
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown("space"))
		{
			// Each Space press toggles between the replacement shader and normal rendering.
			button = !button;
			if(button)
				this.camera.SetReplacementShader(shader, null);
			else
				this.camera.ResetReplacementShader();
		}
	}
}
