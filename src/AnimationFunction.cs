/*
 * Two parameterless handlers that end this object: one destroys it, one only deactivates it.
 */
using UnityEngine;

public class AnimationFunction : MonoBehaviour {

	void Die() {
		Destroy (this.gameObject);
	}

	void Deactive() {
		gameObject.SetActive (false);
	}
}
