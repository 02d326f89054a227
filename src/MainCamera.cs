/*
 * Each physics step, eases the camera's y toward eggPosY while keeping x at 0. It stops once the
 * rounded y equals eggPosY minus 0.5, then asks GameManager to destroy the cleared basket.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {

	public float followDuration = 5;
	[HideInInspector]
	public bool followEgg = false;
	[HideInInspector]
	public float eggPosY;
	private float followInterval;
	private int i = 0;

	void FixedUpdate () {
		if(followEgg){
			
			transform.position = Vector3.Lerp(new Vector3(0, transform.position.y, transform.position.z), new Vector3(0, eggPosY, transform.position.z), followDuration * Time.deltaTime);
			
			if(((eggPosY - 0.5f) == Mathf.Round(transform.position.y)) && (followEgg)) {
				followEgg = false;

				gameObject.GetComponent<GameManager>().DestroyClearedBasket();

			}
		}

	
	}
	
}
