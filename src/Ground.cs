using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class Ground : MonoBehaviour {

	public GameObject Player;

	public Ground () {
	}

	// Use this for initialization
	public virtual void Start () {
	
	}
	
	public virtual void FixedUpdate () {
		// The ground follows the player on x and z but stays at height 0, so it never runs out.
		Vector3 temp = Player.transform.position;
		float temp2 = temp.x;
		Vector3 temp3 = Player.transform.position;
		transform.position = new Vector3(x: temp2, y: (float) 0, z: temp3.z);
	}

	public virtual void Main () {
	}
}
