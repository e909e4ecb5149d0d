using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class DestroyTimerScript : MonoBehaviour {

	public float destroyAfter = 2;
	private float timer = 0;

	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
		timer += Time.deltaTime;
		// The object is destroyed on the first frame where the accumulated time reaches
		// destroyAfter, so zero or negative destroys at once.
		if (timer >= destroyAfter) {
			Destroy(this.gameObject);
		}
	}

	public virtual void Main () {
	}
}
