/*
 * Keeps this object under the player each physics step, copying the player's x and z while y stays
 * zero.
 */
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
		transform.position = new Vector3(Player.transform.position.x, 0, Player.transform.position.z);
	}

	public virtual void Main () {
	}
}
