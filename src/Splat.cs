using UnityEngine;

public class Splat : MonoBehaviour {

	private bool renderSplat = false;
	private float i = 0;
	public float splatDuration = 1f;

	void Awake () {
		gameObject.renderer.enabled = false;
	}
	
	void Update () {
		
		if(renderSplat){

			// Counts frames times the current frame time, so splatDuration is only roughly in
			// seconds; the counter resets for the next splat.
			i++;

			if(i*Time.deltaTime > splatDuration){
				gameObject.renderer.enabled = false;
				renderSplat = false;
				i = 0;
			}

		}
		
	}

	public void ShowSplat () {
		renderSplat = true;
		gameObject.renderer.enabled = true;
	}
}
