using UnityEngine;

public class Splat : MonoBehaviour {

	private bool renderSplat = false;
	private float splatTimer = 0;
	public float splatDuration = 1f;

	void Awake () {
		gameObject.renderer.enabled = false;
	}
	
	void Update () {
		
		if(renderSplat){

			// Adds up the frame times, so splatDuration is in seconds; the counter resets for the
			// next splat.
			splatTimer += Time.deltaTime;

			if(splatTimer > splatDuration){
				gameObject.renderer.enabled = false;
				renderSplat = false;
				splatTimer = 0;
			}

		}
		
	}

	public void ShowSplat () {
		renderSplat = true;
		gameObject.renderer.enabled = true;
	}
}
