/*
 * Runs the player's car. Start places the record marker. FixedUpdate updates the HUD and saved
 * record and pushes the car toward a slowly rising speed cap. It steers from tilt, the A/D keys,
 * or the Left and Right flags that Update sets from touches, and shows the game-over menu once the
 * car stalls.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class Player : MonoBehaviour {

	public float Speed;
	public float CurrSpeed;
	public float Velocity;
	public GameObject Borders;
	public float MaxRotateZ;
	public GUIText SpeedText;
	public GUIText MetresText;
	public ParticleSystem Particles1;
	public GameObject Record;
	public Camera Cam;
	public bool GameOver;
	public GameObject GameOverMenu;
	public Vector3 localVel;
	public bool Left;
	public bool Right;

	public Player () {
	}

	// Use this for initialization
	public virtual void Start () {
		CurrSpeed = Speed;
		int record = PlayerPrefs.GetInt("Record");
		Vector3 recordPosition = Record.transform.position;
		// The record is saved in displayed metres (z × 4), so dividing by 4 gives back a z
		// position; integer division drops the remainder, so 250 m puts the marker at z 62.
		recordPosition.z = (float) (record / 4);
		Record.transform.position = recordPosition;
		(Record.transform.GetChild(0).GetComponent(typeof(TextMesh)) as TextMesh).text = PlayerPrefs.GetInt("Record") + " m";
	}
	
	public virtual void FixedUpdate () {
		localVel = transform.InverseTransformDirection(rigidbody.velocity);
		Vector3 bordersPosition = Borders.transform.position;
		bordersPosition.z = transform.position.z;
		Borders.transform.position = bordersPosition;
		//------------------------------------------------------------------------
		//calculating velocity, distance, record:
		Velocity = rigidbody.velocity.magnitude;
		Particles1.startSpeed = this.Velocity;
		// Both readouts scale by 4, the same factor used for the saved record.
		this.SpeedText.text = (Velocity * 4).ToString("F0") + " km/h";
		this.MetresText.text = (transform.position.z * 4).ToString("F0") + " m";
		if (transform.position.z * 4 > PlayerPrefs.GetInt("Record")) PlayerPrefs.SetInt("Record", (int)(transform.position.z * 4));
		// The cap rises by 0.005 each physics step, and forward force is applied only while speed
		// is at or below it.
		this.CurrSpeed += 0.005f;
		//------------------------------------------------------------------------
		//check, if game over
		if (localVel.z < 1 && transform.position.z > 5) this.GameOver = true;
		if (!this.GameOver) {
			GameOverMenu.SetActive(false);
			//car moving
			if (Velocity <= this.CurrSpeed) rigidbody.AddForce(transform.forward * 10);
			//left - right
			if (PlayerPrefs.GetInt("Control") == 0) if (Mathf.Abs(Input.acceleration.x) > 0.1f) {
				rigidbody.AddForce(transform.right * (Input.acceleration.x * 200f));
				rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			}
			if (Input.GetKey (KeyCode.A) || this.Left){
				//camera rotate
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Cam.transform.localEulerAngles.y, Mathf.Lerp(Cam.transform.localEulerAngles.z, 210, 0.08f));
				//left
				rigidbody.AddForce(transform.right * -150f);
				rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			}
			if (Input.GetKey (KeyCode.D) || this.Right){
				//camera rotate
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Cam.transform.localEulerAngles.y, Mathf.Lerp(Cam.transform.localEulerAngles.z, 150, 0.08f));
				//right
				rigidbody.AddForce(transform.right * 150f);
				rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			}
			if (!Input.GetKey (KeyCode.D) && !Input.GetKey (KeyCode.A)){
				if (Mathf.Abs(Input.acceleration.x) <= 0.1f && this.Left == false && this.Right == false) {
					Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Cam.transform.localEulerAngles.y, Mathf.Lerp(Cam.transform.localEulerAngles.z, 180, 0.08f));
					// With no steering input, x position is frozen as well, which stops sideways
					// drift; any steering resets the constraints and lifts that freeze.
					rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
				}
			}
		// if game over
		}
		else GameOverMenu.SetActive(true);
	}

	//touch
	public virtual void Update () {
		foreach (Touch touch in Input.touches) {
			// Only a held, unmoving touch steers: left of centre sets Left, right of centre sets
			// Right, and exactly centre sets neither; with several touches, the last one decides.
			if (touch.phase == TouchPhase.Stationary) {
				if (touch.position.x < Screen.width/2) this.Left = true;
				else this.Left = false;
				if (touch.position.x > Screen.width/2) this.Right = true;
				else this.Right = false;
			}
			else {
				this.Left = false;
				this.Right = false;
			}
			if (Input.touchCount == 0) {
				this.Left = false;
				this.Right = false;
			}
		}
	}

	public virtual void Main () {
	}
}
