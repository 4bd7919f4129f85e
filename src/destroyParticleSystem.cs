/*
 * Destroys its game object once its particle system holds no particles.
 */
using UnityEngine;

public class destroyParticleSystem : MonoBehaviour {
	
	void Update () {
		if(particleSystem != null)
		if (particleSystem.particleCount == 0) {
			Destroy(gameObject);
		}
	}
}
