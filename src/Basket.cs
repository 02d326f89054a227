/*
 * Tracks one basket's state for the egg: which basket it currently sits on, its score, and any
 * bonus. BasketActive and BasketInactive switch the body sprite and the collider together, and the
 * Activate methods also show a small egg marker.
 */
using UnityEngine;

public class Basket : MonoBehaviour {

	public bool isBasket = false;
	public int scorePoints = 0;
	public Sprite basketActiveSprite;
	public Sprite basketInactiveSprite;
	public bool bonusLife = false;
	public bool bonusLifeSaver = false;

	public bool activeBasket = true; 

	public void BasketInactive () {
		// set basket inactive
		activeBasket = false;
		// Needs a child named basket_body with a SpriteRenderer. Egg calls this on its own basket
		// when it jumps, so that basket's collider cannot register a landing; Egg.Falled turns the
		// collider back on.
		transform.Find("basket_body").GetComponent<SpriteRenderer>().sprite = basketInactiveSprite;
		// make basket not clickable
		GetComponent<BoxCollider2D>().enabled = false;
	}

	public void BasketActive () {
		// set basket active
		activeBasket = true;
		transform.Find("basket_body").GetComponent<SpriteRenderer>().sprite = basketActiveSprite;
		// make basket clickable
		GetComponent<BoxCollider2D>().enabled = true;
	}

	public void ActivateBonusLife () {
		bonusLife = true;
		transform.Find("egg_small").renderer.enabled = true;
	}

	public void ActivateBonusLifeSaver () {
		bonusLifeSaver = true;
		transform.Find("egg_small_yellow").renderer.enabled = true;
	}
}
