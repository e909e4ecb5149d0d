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
		Vector2 temp = Restart.pixelOffset;
		// Screen.width / 2 is integer division before the float cast; 1081 wide gives 540.
		temp.x = (float) (Screen.width / 2);
		Restart.pixelOffset = (Vector2) temp;
		Vector2 temp2 = this.Menu.pixelOffset;
		temp2.x = (float) (Screen.width / 2);
		this.Menu.pixelOffset = (Vector2) temp2;
		Vector2 temp3 = GameOverText.pixelOffset;
		temp3.x = (float) (Screen.width / 2);
		GameOverText.pixelOffset = (Vector2) temp3;
		Vector2 temp4 = GameOverText.pixelOffset;
		// Title sits 200 pixels below the top, Restart mid-screen and Menu 200 pixels up, whatever
		// the screen height.
		temp4.y = (float) (Screen.height - 200);
		GameOverText.pixelOffset = temp4;
		Vector2 temp5 = Restart.pixelOffset;
		temp5.y = (float) (Screen.height / 2);
		Restart.pixelOffset = (Vector2) temp5;
		Vector2 temp6 = this.Menu.pixelOffset;
		temp6.y = (float) 200;
		this.Menu.pixelOffset = (Vector2) temp6;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began &&
			    Restart.HitTest((UnityEngine.Vector3) touch.position)) {
				// Reloading the current level restarts the run with fresh state.
				Application.LoadLevel(Application.loadedLevel);
			}
		}
		foreach (Touch touch2 in Input.touches) {
			if (touch2.phase == TouchPhase.Began &&
			    this.Menu.HitTest((UnityEngine.Vector3) touch2.position)) {
				// Level index 0 is treated as the genre menu.
				Application.LoadLevel(0);
			}
		}
	}

	public virtual void Main () {
	}
}
