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

			// Adds up the frame times, so splatDuration is in seconds; the counter resets for the
			// next splat.
			i += Time.deltaTime;

			if(i > splatDuration){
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
