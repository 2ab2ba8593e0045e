using UnityEngine;

public class MiscEventsHandler : MonoBehaviour 
{
    void exitApplication ()
    {
        Application.Quit();
    }

    void Start ()
    {
        OVRMessenger.AddListener("EXIT APPLICATION", exitApplication);
    }

    void Update()
    {
        // GetKey is true on every frame the key is held, so this broadcasts repeatedly while
        // the carriage is still.
        if (Input.GetKey(KeyCode.Return) && GameObject.FindWithTag("Player").GetComponent<PlayerCarriage>().moveState == PlayerCarriage.MoveState.still)
        {
            OVRMessenger.Broadcast("start game");
        }
    }
}
