/*
 * Gives a sprite a press tint and a sound. On release it forwards the click as an "Execute"
 * message to the same object, where a component such as Retry or ContinueAd handles it.
 */
using UnityEngine;

public class Button : MonoBehaviour {

	private GameObject goButton;
	private SpriteRenderer srButton;
	private AudioSource audioPress;
	
	private bool pressed;
	
    void Awake () {
		goButton = gameObject;
		srButton = GetComponent<SpriteRenderer>();
		audioPress = GameObject.Find("Press Sound").GetComponent<AudioSource>();
		
		pressed = false;
    }

    void Update () {
        if (pressed) {
			// Lerping by deltaTime times 17.5 eases the tint toward gray while held and back to
			// white after release.
			srButton.color = Color.Lerp(srButton.color, Color.gray, Time.deltaTime * 17.5F);
		} else {
			srButton.color = Color.Lerp(srButton.color, Color.white, Time.deltaTime * 17.5F);
		}
    }
	
	void OnMouseDown () {
        pressed = true;
    }
	
	void OnMouseUp () {
		audioPress.Play();
        pressed = false;
		goButton.SendMessage("Execute", SendMessageOptions.DontRequireReceiver);
	}
	
}
