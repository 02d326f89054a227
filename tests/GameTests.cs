/*
 * Plays the game through Program's scene loader, command handler and frame loop, then reads the
 * result from scene objects, component fields and the PlayerPrefs file. Helpers start a ready game
 * with chosen stored values, and climb or lose by pairing a launch click with a forced landing or
 * miss. GameObject.all, Time.timeScale, Input, Application and PlayerPrefs.txt in the working
 * folder are all static, so each test loads a scene before it acts and sets any stored value it
 * relies on.
 */
using System.IO;
using UnityEngine;
using Xunit;

// the engine's state is shared
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job through the example's scenes and frame loop, as a player plays it.
public class GameTests {

	// a new game with the stored values given, ready to play
	static GameManager Play (int lifeSavers = 0, int highScore = 0) {
		// SetInt rewrites the whole file, so values an earlier test left behind last until they
		// are set again here.
		PlayerPrefs.SetInt("High Score", highScore);
		PlayerPrefs.SetInt("Life Saver", lifeSavers);
		// A pause in an earlier test leaves timeScale at 0, which would stop every FixedUpdate
		// call in Frames.
		Time.timeScale = 1;
		// Load empties GameObject.all and the started set and calls Awake; Start runs on the first
		// frame.
		Program.Load(1);
		// 50 frames plus Command's 5: NewGameLaysOutTenLevels finds the game not ready after 20
		// frames but ready after 30.
		Program.Command("wait");
		// Every load builds a new camera, so the GameManager must be fetched after loading.
		return Camera.main.GetComponent<GameManager>();
	}

	static void Climb (int baskets) {
		for (int n = 0; n < baskets; n++) {
			// Drop refuses while the egg's body is kinematic, so the launch must come first;
			// "land" then takes the lowest basket above the egg.
			Program.Command("launch_button");
			Program.Command("land");
		}
	}

	static void Lose (int lives) {
		for (int n = 0; n < lives; n++) {
			Program.Command("launch_button");
			// "miss" hands the egg the dead zone's collider, with the same downward velocity Drop
			// sets for a landing.
			Program.Command("miss");
		}
	}

	static bool Shown (string name) {
		// Find skips an object when its own or any holder's activeSelf is false, so this tests
		// activity, not whether a renderer is on.
		return GameObject.Find(name) != null;
	}

	// both texts of a pair
	static void Texts (string name, string value) {
		Assert.Equal(value, GameObject.Find(name).GetComponent<TextMesh>().text);
		Assert.Equal(value, GameObject.Find(name + "_shadow").GetComponent<TextMesh>().text);
	}

	static Egg Egg () {
		return GameObject.Find("egg").GetComponent<Egg>();
	}

	// the basket of the level at that height
	static Basket Basket (int level) {
		// Compares heights exactly, so it returns null once that level is gone, as
		// LandingScoresAndMovesUp checks for level 0.
		return System.Array.Find(Object.FindObjectsOfType<Basket>(), b => b.transform.position.y == level * 8);
	}

	[Fact]
	public void MenuShowsStoredValues () {
		// With no file, HasKey is false and GetInt gives 0, so the HasKey check shows the menu's
		// first frame wrote both keys.
		File.Delete("PlayerPrefs.txt");
		Program.Load(0);
		Program.Frames(1);
		Texts("high_score", "0");
		Texts("life_savers", "0");
		Assert.True(PlayerPrefs.HasKey("High Score") && PlayerPrefs.HasKey("Life Saver"));
		PlayerPrefs.SetInt("High Score", 12);
		PlayerPrefs.SetInt("Life Saver", 2);
		// A fresh load lets the menu's scripts read the new stored values.
		Program.Load(0);
		Program.Frames(1);
		Texts("high_score", "12");
		Texts("life_savers", "2");
	}

	[Fact]
	public void ButtonsOpenScenes () {
		Program.Load(0);
		// The requested level loads at the end of the clicked frame, so loadedLevel has changed by
		// the time Command returns.
		Program.Command("play");
		Assert.Equal(1, Application.loadedLevel);
		// The play scene has no "how" button, so the menu is loaded again.
		Program.Load(0);
		Program.Command("how");
		Assert.Equal(2, Application.loadedLevel);
		Program.Command("how_back");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void HowToPlaySlides () {
		Program.Load(2);
		Program.Frames(1);
		Assert.False(Shown("how_prev_button"));
		for (int n = 0; n < 4; n++) Program.Command("how_next_button");
		Assert.Equal(30, Camera.main.transform.position.y);
		Assert.False(Shown("how_next_button"));
		for (int n = 0; n < 3; n++) Program.Command("how_prev_button");
		Assert.Equal(0, Camera.main.transform.position.y);
		Assert.False(Shown("how_prev_button"));
		Assert.True(Shown("how_next_button"));
	}

	[Fact]
	public void NewGameLaysOutTenLevels () {
		Time.timeScale = 1;
		Program.Load(1);
		// 20 frames is too few for isGameReady, while 10 more make it true.
		Program.Frames(20);
		GameManager gm = Camera.main.GetComponent<GameManager>();
		Assert.False(gm.isGameReady);
		Basket[] baskets = Object.FindObjectsOfType<Basket>();
		Assert.Equal(10, baskets.Length);
		Assert.Equal(baskets[0].transform.root.gameObject, Egg().eggBasket);
		Assert.True(baskets[0].isBasket);
		Assert.Null(baskets[0].transform.parent.animation.clip);
		for (int i = 1; i < 10; i++) {
			Assert.Equal(i * 8, baskets[i].transform.position.y);
			Assert.Contains(baskets[i].transform.parent.animation.clip, gm.levelEasyAnim);
			Assert.Equal(gm.easyPoints, baskets[i].scorePoints);
			// Basket 1 never carries a bonus, and no basket carries both kinds.
			Assert.False(i < 2 && (baskets[i].bonusLife || baskets[i].bonusLifeSaver));
			Assert.False(baskets[i].bonusLife && baskets[i].bonusLifeSaver);
			// The small egg sprites start disabled in the prefab and must be turned on exactly
			// where the matching bonus is set.
			Assert.Equal(baskets[i].bonusLife, baskets[i].transform.Find("egg_small").renderer.enabled);
			Assert.Equal(baskets[i].bonusLifeSaver, baskets[i].transform.Find("egg_small_yellow").renderer.enabled);
		}
		Assert.Equal(40, gm.bonusLifeChance);
		Assert.Equal(8, gm.lifeSaverBonusChance);
		Texts("lives", "3");
		// Each of these must be inactive itself or lie under an inactive panel.
		foreach (string hidden in new string[] { "gameover", "confirm_restart", "confirm_goto_main_menu", "lifesaver_save", "home", "restart", "resume" }) {
			Assert.False(Shown(hidden), hidden);
		}
		Program.Frames(10);
		Assert.True(gm.isGameReady);
		Program.Command("wait");
		Assert.InRange(Camera.main.transform.position.y, 3.5f, 4.5f);
	}

	[Fact]
	public void LaunchMakesTheEggJump () {
		Play();
		Program.Command("launch_button");
		Rigidbody2D body = Egg().rigidbody2D;
		Assert.False(body.isKinematic);
		Assert.True(body.velocity.y > 0);
		Basket first = Basket(0);
		Assert.False(first.activeBasket);
		Assert.Equal(first.basketInactiveSprite, first.transform.Find("basket_body").GetComponent<SpriteRenderer>().sprite);
		// Drop picks baskets by height, not by their collider, so later landings still find the
		// next basket.
		Assert.False(first.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void TapsThatDoNotJump () {
		// in mid-air
		Play();
		Program.Command("launch_button");
		float velocity = Egg().rigidbody2D.velocity.y;
		Program.Command("launch_button");
		// The body has no gravity and changes velocity only through AddForce, so an unchanged
		// value means no second push.
		Assert.Equal(velocity, Egg().rigidbody2D.velocity.y);
		// before the game is ready
		Program.Load(1);
		// No wait after loading, so the click lands within the first 5 frames, before the game is
		// ready.
		Program.Command("launch_button");
		Assert.True(Egg().rigidbody2D.isKinematic);
		// while paused
		Play();
		Program.Command("pause");
		// The pause overlay is at z 2 and the launch button at z 3; the ray starts at y -4, inside
		// the overlay's 8 by 12 box, so Raycast returns the overlay.
		Program.Command("launch_button");
		Assert.True(Egg().rigidbody2D.isKinematic);
		// after game over
		Play();
		// Three misses use up the 3 lives a new game starts with.
		Lose(3);
		Program.Command("launch_button");
		Assert.True(Egg().rigidbody2D.isKinematic);
	}

	[Fact]
	public void LandingScoresAndMovesUp () {
		Play();
		Climb(1);
		Texts("score", "1");
		Texts("high_score", "1");
		Assert.Equal(1, PlayerPrefs.GetInt("High Score"));
		Assert.Equal(Basket(1).transform.root.gameObject, Egg().eggBasket);
		Assert.True(Egg().rigidbody2D.isKinematic);
		// The dead zone collider moves to the new basket's height plus the prefab dead_zone's
		// offset of -2.5.
		Assert.Equal(8 - 2.5f, GameObject.Find("dead_zone_collider").transform.position.y);
		Program.Command("wait");
		Assert.Equal(8.7f, Egg().transform.position.y, 3);
		Assert.InRange(Camera.main.transform.position.y, 11.5f, 12.5f);
		Assert.Null(Basket(0));
	}

	[Fact]
	public void LandingRules () {
		// rising through a basket does nothing
		Play();
		Program.Command("launch_button");
		// Calling the trigger directly skips Drop's downward velocity, so the egg is still rising
		// from the launch.
		Program.Call(Egg(), "OnTriggerEnter2D", Basket(1).GetComponent<Collider2D>());
		Assert.Equal(Basket(0).transform.root.gameObject, Egg().eggBasket);
		Assert.False(Egg().rigidbody2D.isKinematic);
		Texts("score", "");
		// a score below the high score leaves it
		Play(highScore: 5);
		// One easy landing scores 1, below the stored 5.
		Climb(1);
		Texts("high_score", "5");
		Assert.Equal(5, PlayerPrefs.GetInt("High Score"));
	}

	[Fact]
	public void BonusBaskets () {
		Play();
		Basket(1).ActivateBonusLife();
		Climb(1);
		Texts("lives", "4");
		// The random layout may have given basket 2 a bonus life, which would raise lives again.
		Basket(2).bonusLife = false;
		Basket(2).ActivateBonusLifeSaver();
		Climb(1);
		Texts("lives", "4");
		Texts("life_savers", "1");
		Assert.Equal(1, PlayerPrefs.GetInt("Life Saver"));
	}

	[Fact]
	public void LastBasketAddsTenHarderLevels () {
		GameManager gm = Play();
		// Basket 9 is the last of the first ten levels, and landing in it adds ten more.
		Climb(9);
		Assert.Equal(20, gm.countLevels);
		for (int level = 10; level < 20; level++) {
			Assert.Contains(Basket(level).transform.parent.animation.clip, gm.levelNormalAnim);
			Assert.Equal(gm.normalPoints, Basket(level).scorePoints);
		}
		// easy, normal, hard, insane, then insane stays
		Climb(30);
		Assert.Equal(50, gm.countLevels);
		Assert.Contains(Basket(49).transform.parent.animation.clip, gm.levelInsaneAnim);
		Assert.Equal(gm.insanePoints, Basket(49).scorePoints);
	}

	[Fact]
	public void MissCostsALife () {
		Play();
		Lose(1);
		Texts("lives", "2");
		Assert.True(GameObject.Find("splat").renderer.enabled);
		Assert.True(Basket(0).activeBasket);
		// After a miss the starting basket takes the egg again, with its trigger back on.
		Assert.True(Basket(0).GetComponent<BoxCollider2D>().enabled);
		Program.Command("wait");
		Assert.False(GameObject.Find("splat").renderer.enabled);
		Program.Command("launch_button");
		Assert.False(Egg().rigidbody2D.isKinematic);
	}

	[Fact]
	public void LastLifeLostEndsTheGame () {
		Play();
		Lose(3);
		Assert.True(Shown("gameover") && Shown("home") && Shown("restart"));
		Assert.False(Shown("lifesaver_save"));
		Assert.False(Egg().renderer.enabled);
		Play(lifeSavers: 1);
		Lose(3);
		// The save button shows only when at least one life saver is stored.
		Assert.True(Shown("lifesaver_save"));
	}

	[Fact]
	public void LifeSaverGivesThreeLives () {
		Play(lifeSavers: 1);
		Lose(3);
		Program.Command("lifesaver_save");
		Texts("lives", "3");
		Texts("life_savers", "0");
		Assert.False(Shown("gameover"));
		Assert.True(Egg().renderer.enabled);
		Program.Command("launch_button");
		Assert.False(Egg().rigidbody2D.isKinematic);
	}

	[Fact]
	public void PauseAndResume () {
		GameManager gm = Play();
		Program.Command("pause");
		Assert.True(Shown("resume") && Shown("home") && Shown("restart"));
		// At timeScale 0 Frames skips FixedUpdate but still calls Update, so clicks are still
		// handled while paused.
		Assert.Equal(0, Time.timeScale);
		Program.Command("resume");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shown("home") || Shown("restart"));
		// The overlay and isPaused remain for the 5 frames after the click; the wait's 55 frames
		// clear both.
		Assert.True(Shown("resume") && gm.isPaused);
		Program.Command("wait");
		Assert.False(Shown("resume") || gm.isPaused);
	}

	[Fact]
	public void RestartAsksFirst () {
		GameManager gm = Play();
		Program.Command("pause");
		Program.Command("restart");
		Assert.True(Shown("confirm_restart"));
		Assert.False(Shown("resume"));
		Program.Command("home");
		// A home click while the restart question is open must not open the second question.
		Assert.False(Shown("confirm_goto_main_menu"));
		Program.Command("restart_no");
		Assert.False(Shown("confirm_restart"));
		Assert.True(Shown("resume"));
		Program.Command("restart");
		Program.Command("restart_yes");
		// Yes reloads level 1, so the camera carries a new GameManager.
		Assert.NotEqual(gm, Camera.main.GetComponent<GameManager>());
		Assert.Equal(1, Time.timeScale);
		// from the game over screen
		Program.Command("wait");
		Lose(3);
		Program.Command("restart");
		Assert.False(Shown("gameover"));
		Program.Command("restart_no");
		Assert.True(Shown("gameover"));
	}

	[Fact]
	public void HomeAsksFirst () {
		Play();
		Program.Command("pause");
		Program.Command("home");
		Assert.True(Shown("confirm_goto_main_menu"));
		Assert.False(Shown("resume"));
		Program.Command("goto_main_menu_no");
		Assert.False(Shown("confirm_goto_main_menu"));
		Assert.True(Shown("resume"));
		Program.Command("home");
		Program.Command("goto_main_menu_yes");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void StoredValuesOutlastScenes () {
		Play();
		Climb(1);
		Program.Load(0);
		Program.Frames(1);
		Texts("high_score", "1");
		GameManager gm = Camera.main.GetComponent<GameManager>();
		gm.SetLifeSaver("add", 1);
		Texts("life_savers", "1");
		gm.SetLifeSaver("fix", 5);
		// "fix" sets the count to 5 and "minus" takes 1, leaving 4 in the file.
		gm.SetLifeSaver("minus", 1);
		Assert.Equal(4, PlayerPrefs.GetInt("Life Saver"));
		gm.SetLifeSaver("fix", 0);
		gm.SetLifeSaver("minus", 1);
		// Taking 1 from 0 still shows 0, not -1.
		Texts("life_savers", "0");
	}
}
