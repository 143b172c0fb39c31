using UnityEngine;

public class DieExplosion : MonoBehaviour {
	// OnEnable, not Start, so that the pool's explosion is disabled again each time it is reused.
	void OnEnable () {
		// Method is found by name; renaming Disable silently breaks this.
		Invoke ( "Disable",2.0f);
	}
	void Disable(){
		gameObject.SetActive ( false);
    }
}
