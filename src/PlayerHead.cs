/*
 * Places the head midway between the two eye transforms, casts a gaze ray that marks nearby
 * UIHitItems as looked at, and broadcasts "stop game" when it collides with an obstacle-tagged
 * collider.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class PlayerHead : MonoBehaviour 
{
	public Transform leftEye;
	public Transform rightEye;
	public Transform gazeRaycastOrigin;
	
	// Use this for initialization
	void Start () 
	{
		if (!gazeRaycastOrigin)
			Debug.LogError("No gazeRaycastOrigin");
	}
	
	void FixedUpdate () 
	{
		if (leftEye && rightEye)
		{
			var pos = (leftEye.position + rightEye.position) / 2.0f;
			var rot = Quaternion.Slerp(leftEye.rotation,rightEye.rotation,0.5f);
			transform.position = pos;
			transform.rotation = rot;
		}
	}
	
	void Update()
	{
		//do raycasts for gaze detection
		RaycastHit hit = new RaycastHit();
		// Cast the ray from object starting point with direction
		Ray ray = new Ray();
		ray.origin = gazeRaycastOrigin.position;
		// The ray points from the head centre through gazeRaycastOrigin, along the viewing
		// direction.
		ray.direction = gazeRaycastOrigin.position - transform.position;
		ray.direction.Normalize();
		if (Physics.Raycast(ray, out hit))
		{
			// Only items within 2 units count, and UIHitItem clears the flag each frame it reads
			// it, so the gaze must be held.
			if (hit.distance <= 2)
			{
				var uihit = hit.collider.GetComponent<UIHitItem>();
				if (uihit)
				{
					uihit.gazeHit = true;
				}
			}
		}
	}
	
	void OnCollisionEnter (Collision collision) 
	{
        Debug.Log("OnCollisionEnter " + gameObject.name + "-" + collision.collider.name);
        foreach (ContactPoint contact in collision.contacts) 
		{
			if (contact.otherCollider.tag.Equals("Obstacle"))
			{
				audio.Play();
                OVRMessenger.Broadcast("stop game");
			}
		}
    }
	
	void OnCollisionStay(Collision collision)
	{
	}
	
	void OnTriggerEnter(Collider other)
	{
		Debug.Log("OnTriggerEnter " + other);
	}
}
