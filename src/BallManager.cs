/*
 * Singleton holding the live balls. Start records the positions of startTransforms, and Reset
 * deletes every registered ball and spawns a fresh prefab at each recorded position.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallManager : MonoBehaviour
{
    public static BallManager Instance = null;

    public GameObject BallPrefab;
    public List<Transform> startTransforms = new List<Transform>();
    public List<Vector3> startPositions = new List<Vector3>();
    public List<Ball> Balls = new List<Ball>();

    #region Unity overrides

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        foreach (var ball in startTransforms)
        {
            startPositions.Add(ball.position);
        }
    }

	void Update()
    {
	
	}

    #endregion

    public void Reset()
    {
        // Copies the list first because Delete removes each ball from Balls during the loop.
        var arr = Balls.ToArray();
        foreach (var ball in arr)
        {
            ball.Delete();
        }

        foreach (var pos in startPositions)
        {
            GameObject.Instantiate(BallPrefab, pos, Quaternion.identity);
        }
    }
}
