/*
 * Tags the object "Obstacle" on enable so PlayerHead collisions recognize it.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour 
{
	void OnEnable()
	{
		gameObject.tag = "Obstacle";
	}
}
