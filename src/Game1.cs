/*
 * Drives the run scene from the music. Start reads the style that Menu stored under "GameStyle"
 * and plays the matching clip. Each physics step then samples that clip's spectrum and uses bin 3
 * as a beat level. Beats above a threshold that rises with the player's speed spawn obstacles
 * ahead of this object, and the same level tints the particles and materials. The four style
 * branches differ only in particle size and colours.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class Game1 : MonoBehaviour {

	public GameObject Player;
	public GameObject Cube;
	public GameObject Sharp;
	public int Difficult;
	public AudioClip[] Music;
	/// <summary>
	/// Only a default, since Start overwrites it with the stored style; in FixedUpdate a value
	/// outside 1 to 4 matches no branch, so nothing is spawned or tinted.
	/// </summary>
	public int GameStyle = 1;
	public GameObject[] AllCubes;
	public ParticleSystem Particles1;
	public Material CubeMat;
	public GameObject Up1;

	// Use this for initialization
	public virtual void Start () {
		// Styles count from 1, so style 1 plays Music[0].
		GameStyle = PlayerPrefs.GetInt("GameStyle");
		audio.clip = Music[GameStyle - 1];
		audio.Play();
	}
	
	public virtual void FixedUpdate () {
		GameObject cube;
		// GetSpectrumData needs a power-of-two length from 64 to 8192; this reads 512 bins of
		// channel 0 with a Blackman-Harris window.
		float[] spectrum = new float[512];
		audio.GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris);
		if (GameStyle == 1) {
			// The bin is scaled by 1000 and compared with a threshold that grows with speed, so
			// faster play needs louder beats: at speed 14 the threshold is 140 + 14/7 = 142, and a
			// bin value of 0.15 (150) spawns a cube.
			if (spectrum[3] * 1000 > 140 + this.Player.rigidbody.velocity.magnitude / 7) {
				// Int overloads of Random.Range exclude the upper bound, so x is a whole number
				// from -20 to 20, z is 35 to 79 units ahead plus speed/8, and each tilt is -10 to
				// 10 degrees; the scale below gives widths of 1 to 3 and heights of 3 to 14.
				cube = (GameObject)(Instantiate(Cube,
					new Vector3((float)UnityEngine.Random.Range(-20, 21), 0, transform.position.z + UnityEngine.Random.Range(35, 80) + (float) this.Player.rigidbody.velocity.magnitude / 8),
					Quaternion.Euler(UnityEngine.Random.Range(-10, 11), UnityEngine.Random.Range(-10, 11), UnityEngine.Random.Range(-10, 11))));
				cube.transform.localScale = new Vector3(UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(3, 15), UnityEngine.Random.Range(1, 4));
			}
			// Since 270 exceeds 140, every step that spawns an Up1 has already spawned a cube.
			if (spectrum[3] * 1000 > 270 + this.Player.rigidbody.velocity.magnitude / 7)
			{
				Instantiate(Up1, new Vector3(Random.Range(-20, 21), 0.24f,
					transform.position.z + Random.Range(35, 80) + (float)this.Player.rigidbody.velocity.magnitude / 8),
					Quaternion.Euler(332, 0, 0));
			}
			// startSpeed is added to rather than set, so each step raises it by bin × 500, for
			// example 75 for a bin value of 0.15.
			Particles1.startSpeed += spectrum[3] * 500;
			Particles1.startSize = 0.5f + spectrum[3] * 30;
			Particles1.startColor = new Color(spectrum[3] * 5, spectrum[3] * 5, 0.3f + spectrum[3] * 6, 1);
			// renderer.material is this object's own material instance, while CubeMat is changed
			// directly and affects every renderer sharing it.
			renderer.material.color = new Color(spectrum[3] * 7, spectrum[3] * 7, 0.5f + spectrum[3] * 5, 1);
			CubeMat.color = new Color(spectrum[3] * 7, spectrum[3] * 7, 0.4f + spectrum[3] * 6,1);
		}
		// Spawning matches style 1; only the particle size and the red-leaning colour mapping
		// differ.
		if (GameStyle == 2) {
			if (spectrum[3] * 1000 > 140 + this.Player.rigidbody.velocity.magnitude / 7) {
				cube = (GameObject)(Instantiate(Cube,
					new Vector3((float)UnityEngine.Random.Range(-20, 21), 0, transform.position.z + UnityEngine.Random.Range(35, 80) + (float) this.Player.rigidbody.velocity.magnitude / 8),
					Quaternion.Euler(UnityEngine.Random.Range(-10, 11), UnityEngine.Random.Range(-10, 11), UnityEngine.Random.Range(-10, 11))));
				cube.transform.localScale = new Vector3(UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(3, 15), UnityEngine.Random.Range(1, 4));
			}
			if (spectrum[3] * 1000 > 270 + this.Player.rigidbody.velocity.magnitude / 7) {
				Instantiate(Up1, new Vector3(Random.Range(-20, 21), 0.24f,
					transform.position.z + Random.Range(35, 80) + (float)this.Player.rigidbody.velocity.magnitude / 8),
					Quaternion.Euler(332, 0, 0));
			}
			Particles1.startSpeed += spectrum[3] * 500;
			Particles1.startSize = 0.2f + spectrum[3] * 40;
			Particles1.startColor = new Color(0.3f + spectrum[3] * 5, spectrum[3] * 6, spectrum[3] * 6, 1);
			renderer.material.color = new Color(0.5f + spectrum[3] * 6, spectrum[3] * 5, spectrum[3] * 5, 1);
			CubeMat.color = new Color(0.5f + spectrum[3] * 6, spectrum[3] * 5, spectrum[3] * 5, 1);
		}
		// Blue stays 0, so the tint only mixes red and green.
		if (GameStyle == 3) {
			if (spectrum[3] * 1000 > 140 + this.Player.rigidbody.velocity.magnitude / 7) {
				cube = (GameObject)(Instantiate(Cube,
					new Vector3((float)UnityEngine.Random.Range(-20, 21), 0, transform.position.z + UnityEngine.Random.Range(35, 80) + (float) this.Player.rigidbody.velocity.magnitude / 8),
					Quaternion.Euler(UnityEngine.Random.Range(-10, 11), UnityEngine.Random.Range(-10, 11), UnityEngine.Random.Range(-10, 11))));
				cube.transform.localScale = new Vector3(UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(3, 15), UnityEngine.Random.Range(1, 4));
			}
			if (spectrum[3] * 1000 > 270 + this.Player.rigidbody.velocity.magnitude / 7) {
				Instantiate(Up1, new Vector3(Random.Range(-20, 21), 0.24f,
					transform.position.z + Random.Range(35, 80) + (float)this.Player.rigidbody.velocity.magnitude / 8),
					Quaternion.Euler(332, 0, 0));
			}
			Particles1.startSpeed += spectrum[3] * 500;
			Particles1.startSize = 0.2f + spectrum[3] * 40;
			Particles1.startColor = new Color(0.5f + spectrum[3] * 4, 0.3f + spectrum[3] * 4, 0,1);
			renderer.material.color = new Color(0.5f + spectrum[3] * 4, 0.3f + spectrum[3] * 4, 0, 1);
			CubeMat.color = new Color(0.5f + spectrum[3] * 4, 0.3f + spectrum[3] * 4, 0, 1);
		}
		// Red stays 0, so the tint only mixes green and blue.
		if (GameStyle == 4) {
			if (spectrum[3] * 1000 > 140 + this.Player.rigidbody.velocity.magnitude / 7) {
				cube = (GameObject)(Instantiate(Cube,
					new Vector3((float)UnityEngine.Random.Range(-20, 21), 0, transform.position.z + UnityEngine.Random.Range(35, 80) + (float) this.Player.rigidbody.velocity.magnitude / 8),
					Quaternion.Euler(UnityEngine.Random.Range(-10, 11), UnityEngine.Random.Range(-10, 11), UnityEngine.Random.Range(-10, 11))));
				cube.transform.localScale = new Vector3(UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(3, 15), UnityEngine.Random.Range(1, 4));
			}
			if (spectrum[3] * 1000 > 270 + this.Player.rigidbody.velocity.magnitude / 7) {
				Instantiate(Up1, new Vector3(Random.Range(-20, 21), 0.24f,
					transform.position.z + Random.Range(35, 80) + (float)this.Player.rigidbody.velocity.magnitude / 8),
					Quaternion.Euler(332, 0, 0));
			}
			Particles1.startSpeed += spectrum[3] * 500;
			Particles1.startSize = 0.2f + spectrum[3] * 40;
			Particles1.startColor = new Color( 0, 0.5f + spectrum[3] * 4,  spectrum[3] * 6,1);
			renderer.material.color = new Color(0, 0.5f + spectrum[3] * 4, spectrum[3] * 6, 1);
			CubeMat.color = new Color(0, 0.5f + spectrum[3] * 4, spectrum[3] * 6, 1);
		}
	}

	public virtual void Main () {
	}
}
