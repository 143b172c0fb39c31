using UnityEngine;
// This class is an example of a class that extends PooledObject, and then
// expands on it to perform some extra functionality


// This integration is used for particles and object that should be
// disabled after a specific length of time.
[AddComponentMenu("EZ Object Pool/Pooled Objects/Timed Disable")]
public class TimedDisable : PooledObject
{
	float timer;
	public float DisableTime;
	
	/// <summary>
	/// Resets on every enable, so each reused pooled object gets the full DisableTime.
	/// </summary>
	void OnEnable()
	{
		// reset timer
		timer = 0;
	}

	// disable once specified time is up
	void Update ()
	{
		timer += Time.deltaTime;
		// Strictly greater, so a DisableTime of 0 disables the object on its first Update.
		if(timer > DisableTime)
		{
			// return it to the pool by deactivating it
			this.transform.parent = ParentPool.transform;
			// Reparenting under the pool before deactivating lets the pool reuse it.
			this.gameObject.SetActive(false);
		}
	}
}
