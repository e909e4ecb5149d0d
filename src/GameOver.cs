/*
 * Lays out three tappable texts relative to the screen size in Start. Each frame it reloads the
 * current scene when a new touch lands on Restart, and loads scene 0 when one lands on Menu.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class GameOver : MonoBehaviour {

	public GUIText Restart;
	public GUIText Menu;
	public GUIText GameOverText;

	public GameOver () {
	}

	// Use this for initialization
	public virtual void Start () {
		Vector2 restartOffset = Restart.pixelOffset;
		// Screen.width / 2 uses integer division before the cast, so an odd width of 1081 gives
		// 540.
		restartOffset.x = (float) (Screen.width / 2);
		Restart.pixelOffset = restartOffset;
		Vector2 menuOffset = this.Menu.pixelOffset;
		menuOffset.x = (float) (Screen.width / 2);
		this.Menu.pixelOffset = menuOffset;
		Vector2 gameOverOffset = GameOverText.pixelOffset;
		gameOverOffset.x = (float) (Screen.width / 2);
		gameOverOffset.y = (float) (Screen.height - 200);
		GameOverText.pixelOffset = gameOverOffset;
		restartOffset = Restart.pixelOffset;
		restartOffset.y = (float) (Screen.height / 2);
		Restart.pixelOffset = restartOffset;
		menuOffset = this.Menu.pixelOffset;
		// Menu sits 200 pixels above the bottom and Restart at mid-height, while the title sits
		// 200 pixels below the top.
		menuOffset.y = (float) 200;
		this.Menu.pixelOffset = menuOffset;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began &&
			    Restart.HitTest((UnityEngine.Vector3) touch.position)) {
				Application.LoadLevel(Application.loadedLevel);
			}
		}
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began &&
			    this.Menu.HitTest((UnityEngine.Vector3) touch.position)) {
				Application.LoadLevel(0);
			}
		}
	}

	public virtual void Main () {
	}
}
