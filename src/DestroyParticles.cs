/*
 * Gathers ParticleSystems from the children and the object itself on Start, then each frame
 * removes at most one finished system.
 */
using UnityEngine;
using System.Collections.Generic;

//Destroys game object when all of it's particle system's die


public class DestroyParticles : MonoBehaviour
{
	private List<ParticleSystem> particles;
	
	private void Start()
	{
		particles = Helper.GetComponentsInAllChildren<ParticleSystem>(transform);
		
		if(transform.GetComponent<ParticleSystem>() != null)
			particles.Add(transform.GetComponent<ParticleSystem>());
	}
	
	private void Update()
	{
		for(int i = 0; i < particles.Count; i++)
		{
			if(particles[i].IsAlive() == false)
			{
				Destroy(particles[i]);
				// The break after RemoveAt stops the loop from continuing past shifted indexes. If
				// no systems were found, the list stays empty and the object is never destroyed.
				particles.RemoveAt(i);
		
				if(particles.Count == 0)
				{
					Destroy(gameObject);
				}
				
				break;
			}
		}
	}
}	
