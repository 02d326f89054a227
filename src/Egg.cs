/*
 * Drives the egg. A jump request from GameManager makes its body dynamic and pushes it up, and a
 * downward trigger hit either lands it on a basket or counts a fall. While resting, the egg is
 * pinned 0.7 units above its basket every frame. Each landing on a new basket reports points and
 * bonuses to GameManager, then moves the camera target and the shared dead-zone collider up to
 * that basket.
 */
using UnityEngine;

public class Egg : MonoBehaviour {
	
	[HideInInspector]
	public GameObject eggBasket; // basket to jump into
	private Splat splat;
	
	public float jumpForce = 100;

	public AudioClip audioJump;
	public AudioClip audioLanded;
	public AudioClip audioSplat;

	public bool isGrounded = true;
	public bool jumping = false;
	private bool onBasket = true; // If the egg resting on the basket
	private MainCamera mainCamera;
	private Transform dead;
	private GameManager gameManager;
	
	void Awake () {

		gameManager = Camera.main.GetComponent<GameManager>();
		mainCamera = Camera.main.GetComponent<MainCamera>();
		splat = GameObject.Find("main_camera/splat").GetComponent<Splat>();

	}

	void Start () {
		// This works because GameManager.Awake runs before any Start, and its RenderLevels call
		// has already assigned eggBasket.
		FollowCamera();

		eggBasket.transform.FindChild("basket_parent/basket").GetComponent<Basket>().isBasket = true;
	}

	void Update () {

		if(gameManager.isGameReady){
			if (!gameManager.isGameover){

				if(!gameManager.isPaused){
					// GameManager sets jumping when the launch button is hit while the egg is
					// grounded. Clearing it here means one press gives exactly one impulse.
					if(jumping) {
						
						AudioSource.PlayClipAtPoint(audioJump, transform.position);

						isGrounded = false;
						jumping = false;
						onBasket = false;
						rigidbody2D.isKinematic = false;
						gameObject.rigidbody2D.AddForce(Vector2.up * jumpForce);
						eggBasket.transform.FindChild("basket_parent/basket").GetComponent<Basket>().BasketInactive();

					} 
			
					gameManager.isJump = false;
				}

				if(onBasket){
					// keep the egg on top of the basket
					transform.localPosition = new Vector2(eggBasket.transform.FindChild("basket_parent/basket").position.x, eggBasket.transform.FindChild("basket_parent/basket").position.y + 0.7f);
				}

			} else {
				renderer.enabled = false;
			}
		}

	}

	void OnTriggerEnter2D (Collider2D col) {
		
		// Only a falling egg counts, so rising through a basket or the dead zone does nothing.
		if(Mathf.Sign(rigidbody2D.velocity.y) == -1) {

			if(col.gameObject.tag == "Basket") {
				
				// isBasket is true only on the basket the egg came from. Landing back on that
				// basket skips scoring and just settles the egg again.
				if(!col.GetComponent<Basket>().isBasket) {
					
					AudioSource.PlayClipAtPoint(audioLanded, transform.position);

					eggBasket.transform.FindChild("basket_parent/basket").GetComponent<Basket>().isBasket = false;

					// Tagging the old root lets MainCamera remove it through
					// GameManager.DestroyClearedBasket once the camera has caught up.
					eggBasket.tag = "Basket Clear";

					eggBasket = col.transform.root.gameObject;

					Basket basket = eggBasket.transform.FindChild("basket_parent/basket").GetComponent<Basket>();

					basket.isBasket = true;

					if(basket.bonusLife){
						gameManager.Scored(basket.scorePoints, true, false);
					} else if (basket.bonusLifeSaver){
						gameManager.Scored(basket.scorePoints, false, true);
					} else {
						gameManager.Scored(basket.scorePoints, false, false);
					}

					// Make Camera Follow egg
					FollowCamera();

					
				}

				onBasket = true;
				isGrounded = true;
				
				rigidbody2D.isKinematic = true;

				
			} else if (col.gameObject.tag == "Dead") {

				Falled();

			}
		}
	}

	void FollowCamera () {
		mainCamera.followEgg = true;
		mainCamera.eggPosY = eggBasket.transform.FindChild("dead_zone").position.y + 7;
		
		GameObject.Find("dead_zone_collider").transform.position = eggBasket.transform.FindChild("dead_zone").position;
	}

	void Falled () {
		AudioSource.PlayClipAtPoint(audioSplat, transform.position);

		// deduct lives
		gameManager.DeductLives();
		
		onBasket = true;
		isGrounded = true;
		rigidbody2D.isKinematic = true;

		splat.ShowSplat();
		eggBasket.transform.FindChild("basket_parent/basket").GetComponent<Basket>().BasketActive();
	}
}
