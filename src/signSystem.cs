using UnityEngine;

public class signSystem : MonoBehaviour {

	// assign meters at start and track a color
	public int meters;
	public Color color;
    public string postfix = " m";
	
	private int orgMeters;
	
	// add meters to display
	void addMeters (float value)
	{
		// A wrap of -12.7 adds 12; the fraction is dropped on every wrap, never carried.
		meters += Mathf.FloorToInt (Mathf.Abs (value));
		GetComponent<TextMesh> ().text = (meters + postfix);
	}
	
	// reset meter counter to its original value when player dies
	void resetMeters (float totalDistance)
	{
		// Restores the value captured in Start; the distance argument goes unused.
		meters = orgMeters;
		GetComponent<TextMesh> ().text = (meters + postfix);
	}
	
	void Start () 
	{
		// get original meters assigned in inspector (used in reset function)
		orgMeters = meters;
		
		// sign colors may be adjusted in the Unity inspector
		renderer.material.color = color;
		
		// add the listeners to this script to watch for the events
		OVRMessenger.AddListener <float>("level wrap", addMeters);
		OVRMessenger.AddListener <float>("game over", resetMeters);
	}
}
