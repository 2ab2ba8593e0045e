using UnityEngine;

public class testnumberchanger : MonoBehaviour {
	public int count;
	Transform player;
	int distM;

	// Use this for initialization
	void Start () {
		count = 1;
	}
	
	// Update is called once per frame
	void Update () {
		player = GameObject.FindWithTag ("Player").transform;
		// The cast truncates toward zero, so 4.9 shows 4M and -4.9 shows -4M.
		distM = (int)player.localPosition.z;
		GetComponent<TextMesh> ().text = distM.ToString()+'M';
		count = count + 1;
	}
}
