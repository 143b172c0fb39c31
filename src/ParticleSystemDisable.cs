using UnityEngine;

// This class is an example of a class that extends PooledObject, and then
// expands on it to perform some extra functionality

// This integration is used for particles and object that should be
// disabled when the particles stop playing.  This class assumes that
// you are using either form of ParticleSystem.
[AddComponentMenu("EZ Object Pool/Pooled Objects/Particle System Disable")]
public class ParticleSystemDisable : PooledObject
{
	// The particle system of this particle system GameObject
	public ParticleSystem Particles;
	
	// Spatially finds the particle system
	void Awake ()
	{
		// A system assigned in the Inspector wins; the child search runs only when none is set.
		if(Particles == null)
			Particles = this.GetComponentInChildren<ParticleSystem>();
	}
	
	void OnEnable ()
	{
		// This only logs. Update still needs Particles to be set.
		if(Particles == null)
			Debug.LogError("ParticleSystemDisable " + this.gameObject.name + " could not find any particle systems!");
	}
	
	// every frame we check the particle's alive status and return it to the
	// parent pool once it's not alive
	void Update ()
	{
		// Update requires Particles to be non-null.
		if(!Particles.IsAlive())
		{
			// return it to the pool by deactivating it
			this.transform.parent = ParentPool.transform;
			// Reparenting under the pool before deactivating lets the pool hand it out again.
			this.gameObject.SetActive(false);
		}
	}
	
}
