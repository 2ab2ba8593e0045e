/*
 * Plays a random enter clip on the attached AudioSource, and later an exit clip from the same
 * index.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioRandomizedClip : MonoBehaviour {
	public AudioClip[] clips;
	public AudioClip[] clipsExit;
	
	private int idx;
	
	public void playEnterRandomClip ()
	{
		idx = Random.Range (0, clips.Length);
		if (clips.Length == 0)
			Debug.Log ("AudioRandomizedClip: no clip array");
		else
		audio.clip = clips[idx];

		audio.Play();
	}
	
	public void playExitRandomClip ()
	{
		// Reusing idx pairs each exit clip with the enter clip just played; if clipsExit is
		// shorter, index 0 is used instead.
		if (idx >= clipsExit.Length)
			idx = 0;
		if (clipsExit.Length == 0)
			Debug.Log ("AudioRandomizedClip: no clip array");
		else
			audio.clip = clipsExit[idx];

		audio.Play();
	}
	
}
