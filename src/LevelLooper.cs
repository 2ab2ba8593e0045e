/*
 * Builds a looping stretch of level along z. Start clones the visual environment one loop length
 * ahead and behind, then scatters obstacles over a z range, each with a twin shifted by one loop
 * length. Obstacles are children of this object and are kept in a list, so a "game over" event
 * destroys and regenerates them. FixedUpdate broadcasts "level wrap" with minus the loop length
 * once the player has gone at least that far.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelLooper : MonoBehaviour
{
    public Transform visualEnvironment;
    public Transform[] obstaclePrefabs;
    private Transform player;
    public float zDistToLoopAt = 100;
    public float minDistBetweenObstacles = 3;
    public float maxDistBetweenObstacles = 5;
    public float obstacleZRangeStart = -46;
    public float obstacleZRangeEnd = 47;


    /// <summary>
    /// Holds both copies of every obstacle so that resetObstacles can destroy them all.
    /// </summary>
    List<Transform> obstacles = new List<Transform>();

    void resetObstacles (float totalDistance)
    {
        foreach (var obstacle in obstacles)
        {
            Destroy(obstacle.gameObject);
        }
        obstacles.Clear();

        generateObstacles();
    }

    void Start ()
    {
        if (!player)
        {
            player = GameObject.FindWithTag("Player").transform;
        }

        if (visualEnvironment)
        {
            Vector3 origPos = visualEnvironment.transform.position;
            Quaternion origRot = visualEnvironment.transform.localRotation;
            // With the original at z 0 and zDistToLoopAt 100, the clones sit at 100 and -100.
            Instantiate (visualEnvironment, Vector3.forward * zDistToLoopAt + origPos, origRot);
            Instantiate (visualEnvironment, Vector3.forward * -zDistToLoopAt + origPos, origRot);
        }

        generateObstacles();

        OVRMessenger.AddListener<float>("game over", resetObstacles);
    }

    void generateObstacles ()
    {
        for (float zDist = obstacleZRangeStart; zDist < obstacleZRangeEnd;)
        {
            Transform prefab = obstaclePrefabs[Random.Range(0, obstaclePrefabs.Length)];
            var orgRot = prefab.transform.rotation;
            var obstacle = Instantiate (prefab, new Vector3 (prefab.position.x, prefab.position.y, zDist), orgRot) as Transform;
            obstacle.parent = transform;
            obstacles.Add (obstacle);

            // The twin is shifted one loop length toward the other side. With zDistToLoopAt 100,
            // zDist -40 gets a twin at 60, and zDist 10 gets one at -90.
            if (zDist < 0)
            {
                obstacle = Instantiate (prefab, new Vector3 (prefab.position.x, prefab.position.y, zDist + zDistToLoopAt), orgRot) as Transform;
            } else 
            {
                obstacle = Instantiate (prefab, new Vector3 (prefab.position.x, prefab.position.y, zDist - zDistToLoopAt), orgRot) as Transform;
            }
            obstacle.parent = transform;
            obstacles.Add (obstacle);

            // The step is random between the min and max spacing, so the min must be positive for
            // the loop to end.
            zDist += Random.Range (minDistBetweenObstacles, maxDistBetweenObstacles);
        }
    }

    void FixedUpdate() 
    {
        float distFromOrgPos = player.GetComponent<PlayerCarriage>().distanceFromOrgStartPos();

        // This fires on every fixed step in which the player's distance from its start is at least
        // one loop length.
        if (distFromOrgPos >= zDistToLoopAt)
        {
            OVRMessenger.Broadcast<float>("level wrap", -zDistToLoopAt);
        }
    }
}
