/*
 * Destroys its GameObject once its ParticleSystem's duration has elapsed after Start, which needs
 * a ParticleSystem on the same object.
 */
using UnityEngine;

public class DestroyParticles : MonoBehaviour {
	private void Start () {
		Destroy (gameObject, GetComponent<ParticleSystem> ().duration);
	}
}
