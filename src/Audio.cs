using UnityEngine;

/// <summary>
/// Only exposes one AudioClip field, foo, for assignment in the Inspector.
/// </summary>
public class Audio : MonoBehaviour {
	
	public AudioClip foo;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
