/*
 * Moves the player's carriage in response to messenger events: "start game" accelerates it, "stop
 * game" brakes it, and once speed decays it resets to its start position and broadcasts "game
 * over" with the distance travelled. FixedUpdate applies speed according to the current state, and
 * "level wrap" shifts the carriage back while keeping the distance count.
 */
using UnityEngine;

public class PlayerCarriage : MonoBehaviour 
{
	public enum MoveState
	{
		still,
		accelerating,
		braking
	}

	public bool debugInstantStart = false;
	public Vector3 moveDirection = Vector3.forward;
	public float acceleration = 0.001f;
	public float maxSpeed = 1.0f;
	public Vector3 speed = Vector3.zero;
	public float brakeMultiplier = 0.99f;
	public AudioClip brakeSound;
	
	Vector3 startPos;
	Vector3 orgSpeed;
	
	public MoveState moveState = MoveState.still;
	public float totalDistance = 0.0f;
	
	
	public void startMoving()
	{
		Debug.Log("PlayerCarriage.startMoving");
		enabled = true;
		moveState = MoveState.accelerating;
		speed = orgSpeed;
		audio.Play();
		totalDistance = 0.0f;
	}
	
	public void stopMoving()
	{
		Debug.Log("PlayerCarriage.stopMoving");
		enabled = false;
		moveState = MoveState.still;
		// Adds the straight-line distance since the last reset to whatever wrapToStart has already
		// banked.
		totalDistance += distanceFromOrgStartPos();
		OVRMessenger.Broadcast<float>("game over",totalDistance);
		totalDistance = 0.0f;
		transform.position = startPos;
	}
	
	public void brakeForStop()
	{
		Debug.Log("PlayerCarriage.brakeForStop");
		moveState = MoveState.braking;
		audio.Stop();
		AudioSource.PlayClipAtPoint(brakeSound,transform.position);
	}
	
	public float distanceFromOrgStartPos()
	{
		return Vector3.Distance(transform.position,startPos);
	}
	
	// Use this for initialization
	void Start () 
	{
		startPos = transform.position;
		// Stays disabled, so FixedUpdate doesn't run, until startMoving enables it.
		enabled = false;
		orgSpeed = speed;
		
		OVRMessenger.AddListener("start game",startMoving);
		OVRMessenger.AddListener("stop game",brakeForStop);
		OVRMessenger.AddListener<float>("level wrap",wrapToStart);
		
		if (debugInstantStart)
		{
			orgSpeed *= 10.0f;
			enabled = true;
			OVRMessenger.Broadcast("start game");
		}
	}
	
	void FixedUpdate () 
	{
		//apply acceleration if needed
		if (moveState == MoveState.accelerating)
		{
			speed = speed + (moveDirection * acceleration * Time.deltaTime );
			speed = Vector3.ClampMagnitude(speed,maxSpeed);
		}
		//stop if approaching zero, with deceleration
		else if (moveState == MoveState.braking)
		{
			speed = speed * brakeMultiplier;
			// Braking multiplies speed by 0.99 each step, so from 1.0 it drops below 0.01 after
			// about 459 steps.
			if (speed.magnitude < 0.01f)
				stopMoving();
		}
		
		transform.Translate(speed * Time.deltaTime);
	}
	
	public void wrapToStart(float amount)
	{
		Debug.Log("PlayerCarriage wrapping " + amount);
		transform.Translate(0.0f,0.0f,amount);
		// Shifting by amount changes the distance to startPos by that much, so -amount is banked
		// here to keep the total.
		totalDistance += (-amount);
	}
}
