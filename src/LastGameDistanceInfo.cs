/*
 * Shows the distance from the last game as text once a "game over" message arrives, and stays
 * blank until then.
 */
using UnityEngine;

public class LastGameDistanceInfo : MonoBehaviour {
	public Color textColor = Color.white;
   
    void lastGameDist(float totalDistance) {
        // A distance of 12.34 shows as "Last game: 12.3 m".
        GetComponent<TextMesh>().text = string.Format("Last game: {0:0.0} m", totalDistance);

    }
	// Use this for initialization
	void Start() {
		renderer.material.color = textColor; 
		GetComponent <TextMesh>().text = string.Empty;
        OVRMessenger.AddListener<float>("game over", lastGameDist);        
	}
}
