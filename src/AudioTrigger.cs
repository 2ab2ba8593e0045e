/*
 * When a collider enters or leaves this trigger, tells its AudioRandomizedClip, if it has one, to
 * play an enter or exit clip.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour {
	void Start () {
		
	}
	void OnTriggerEnter (Collider other) {
		Debug.Log ("AudioTrigger OnTriggerEnter");
		AudioRandomizedClip currentAudioClipObject = other.GetComponent<AudioRandomizedClip>();
		// Objects without that component only produce the log line.
		if (currentAudioClipObject)
			currentAudioClipObject.playEnterRandomClip();
	}

	void OnTriggerExit (Collider other) {
		Debug.Log ("AudioTrigger OnTriggerExit");
		AudioRandomizedClip currentAudioClipObject = other.GetComponent<AudioRandomizedClip>();
		if (currentAudioClipObject)
			currentAudioClipObject.playExitRandomClip();
	}
}
