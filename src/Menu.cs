/*
 * Main menu: Start spreads four style buttons across the screen. In Update, a new touch on a
 * button stores its style number (1 to 4) under "GameStyle" and loads "Run1", where Game1 reads it
 * back.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class Menu : MonoBehaviour {

	public GUITexture electro;
	public GUITexture dubstep;
	public GUITexture drumstep;
	public GUITexture trap;

	public Menu () {
	}

	// Use this for initialization
	public virtual void Start () {
		Rect electroInset = electro.pixelInset;
		electroInset.x = (float) 20;
		electro.pixelInset = electroInset;
		Rect dubstepInset = dubstep.pixelInset;
		// Only x changes and the other inset values stay as they are; on a 1280-wide screen the
		// four left edges land at 20, 420, 660 and 1060.
		dubstepInset.x = (float) (Screen.width / 2 - 220);
		dubstep.pixelInset = dubstepInset;
		Rect drumstepInset = drumstep.pixelInset;
		drumstepInset.x = (float) (Screen.width / 2 + 20);
		drumstep.pixelInset = drumstepInset;
		Rect trapInset = trap.pixelInset;
		trapInset.x = (float) (Screen.width - 220);
		trap.pixelInset = trapInset;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began &&
			    electro.HitTest((UnityEngine.Vector3) touch.position)) {
				// PlayerPrefs keeps the choice across scene loads and app restarts.
				PlayerPrefs.SetInt("GameStyle", 1);
				Application.LoadLevel("Run1");
			}
		}
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began &&
			    dubstep.HitTest((UnityEngine.Vector3) touch.position)) {
				PlayerPrefs.SetInt("GameStyle", 2);
				Application.LoadLevel("Run1");
			}
		}
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began &&
			    drumstep.HitTest((UnityEngine.Vector3) touch.position)) {
				PlayerPrefs.SetInt("GameStyle", 3);
				Application.LoadLevel("Run1");
			}
		}
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began &&
			    trap.HitTest((UnityEngine.Vector3) touch.position)) {
				PlayerPrefs.SetInt("GameStyle", 4);
				Application.LoadLevel("Run1");
			}
		}
	}

	public virtual void Main () {
	}
}
