using UnityEngine;

public class DieExplosion : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Method is found by name; renaming Disable silently breaks this.
		Invoke ( "Disable",2.0f);
	}
	void Disable(){
		gameObject.SetActive ( false);
    }
}
