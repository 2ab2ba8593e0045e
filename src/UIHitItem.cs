/*
 * Works as a gaze-activated button: while PlayerHead keeps setting gazeHit each frame, a counter
 * fills over one second, scales a progress bar, and broadcasts the configured event once when it
 * reaches 1. Looking away resets the counter.
 */
using UnityEngine;

public class UIHitItem : MonoBehaviour 
{
	const float activationTime = 1.0f;
	public Color activeColor = new Color(1.0f,0.73333335f,0.0f);
	public Transform progressbar;
	public bool gazeHit;
	public string broadcastedEvent = string.Empty;
	
	Color orgColor;
	float activationCounter;
	float orgProgressbarXScale;
	// Use this for initialization
	void Start () 
	{
		orgColor = renderer.sharedMaterial.color;
		if (progressbar)
		{
			orgProgressbarXScale = progressbar.transform.localScale.x;
		}
		updateProgressbarScale();
	}
	
	void updateProgressbarScale()
	{
		if (progressbar)
		{
			var scale = progressbar.transform.localScale;
			// The bar's width is its original width times the progress from 0 to 1.
			scale.x = orgProgressbarXScale * activationCounter;
			progressbar.transform.localScale = scale;
		}
	}
		
	
	// Update is called once per frame
	void Update () 
	{
		if (gazeHit)
		{
			var orgCounter = activationCounter;
			activationCounter += Time.deltaTime / activationTime;
			// This fires only on the crossing, and the counter is then clamped to 1, so it can't
			// fire again until the gaze breaks.
			if (orgCounter < 1.0f && activationCounter >= 1.0f)
			{
				Debug.Log("UIHitItem Activated:" + gameObject.name + ", event:" + broadcastedEvent);
				OVRMessenger.Broadcast(broadcastedEvent);
			}
			activationCounter = Mathf.Clamp01(activationCounter);
			gazeHit = false;
			renderer.material.color = activeColor;
		}
		else
		{
			activationCounter = 0.0f;
			renderer.material.color = orgColor;
		}
		updateProgressbarScale();
	}
}
