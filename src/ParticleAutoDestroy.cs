/*
 * Destroys its GameObject once the attached ParticleSystem has no live particles.
 */
using UnityEngine;

public class ParticleAutoDestroy : MonoBehaviour
{
	ParticleSystem ps;

	void Start()
	{
		ps = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		if (ps && !ps.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
