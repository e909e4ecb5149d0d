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
		Rect temp = electro.pixelInset;
		temp.x = (float) 20;
		electro.pixelInset = (Rect) temp;
		Rect temp2 = dubstep.pixelInset;
		// Two 220-pixel-wide slots sit either side of centre with a 20-pixel gap, the outer two at
		// the screen edges.
		temp2.x = (float) (Screen.width / 2 - 220);
		dubstep.pixelInset = (Rect) temp2;
		Rect temp3 = drumstep.pixelInset;
		temp3.x = (float) (Screen.width / 2 + 20);
		drumstep.pixelInset = (Rect) temp3;
		Rect temp4 = trap.pixelInset;
		temp4.x = (float) (Screen.width - 220);
		trap.pixelInset = (Rect) temp4;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began &&
			    electro.HitTest((UnityEngine.Vector3) touch.position)) {
				// The chosen style is stored before loading so Game1 reads it on Start; values 1
				// to 4 map to electro, dubstep, drumstep, trap.
				PlayerPrefs.SetInt("GameStyle", 1);
				Application.LoadLevel("Run1");
			}
		}
		// Each button loops touches separately; two taps in one frame may set two styles, the last
		// written winning.
		foreach (Touch touch2 in Input.touches) {
			if (touch2.phase == TouchPhase.Began &&
			    dubstep.HitTest((UnityEngine.Vector3) touch2.position)) {
				PlayerPrefs.SetInt("GameStyle", 2);
				Application.LoadLevel("Run1");
			}
		}
		foreach (Touch touch3 in Input.touches) {
			if (touch3.phase == TouchPhase.Began &&
			    drumstep.HitTest((UnityEngine.Vector3) touch3.position)) {
				PlayerPrefs.SetInt("GameStyle", 3);
				Application.LoadLevel("Run1");
			}
		}
		foreach (Touch touch4 in Input.touches) {
			if (touch4.phase == TouchPhase.Began &&
			    trap.HitTest((UnityEngine.Vector3) touch4.position)) {
				PlayerPrefs.SetInt("GameStyle", 4);
				Application.LoadLevel("Run1");
			}
		}
	}

	public virtual void Main () {
	}
}
