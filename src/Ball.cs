/*
 * Keeps each ball counted and registered with BallManager, and freezes its physics while the
 * shared paused flag is set. Once armed for respawn, it waits out respawnTimer, then moves to the
 * respawn transform, relaunches along its forward axis and takes a new colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ball : MonoBehaviour
{
    public static int MAX = 8;

    /// <summary>
    /// Awake increments it and Delete decrements it; ResetCount zeroes it without touching existing
    /// balls.
    /// </summary>
    public static int Count;

    public Rigidbody Rigidbody;
    public Renderer Renderer;
    public InputAction resetButton;
    public float respawnTimer;
    public Transform respawnDirection;
    public Vector3 BasePosition = Vector3.zero;
    public List<Color> Colors = new List<Color>();

    public bool respawn;
    public static bool paused;

    public int CurrentColor = -1;

    public AudioSource AudioHit;
    public float respawnSpeed = 10.0f;

    #region Unity events

    void Awake()
    {
        Count++;
    }

    /// <summary>
    /// Removes itself from the manager's list before it is destroyed, so callers looping over Balls
    /// must loop over a copy.
    /// </summary>
    public void Delete()
    {
        BallManager.Instance.Balls.Remove(this);
        Count--;
        GameObject.Destroy(gameObject);
    }

	void Start ()
	{
        BasePosition = transform.position;
        SetRandomColor();
        BallManager.Instance.Balls.Add(this);
	}

	void Update ()
    {
        if (paused)
        {
            if (!Rigidbody.isKinematic)
            {
                Rigidbody.isKinematic = true;
            }
            return;
        }

        if (Rigidbody.isKinematic)
        {
            Rigidbody.isKinematic = false;
        }

        if (respawn)
        {
            respawnTimer -= Time.deltaTime;

            if (respawnTimer < 0)
            {
                SetRandomColor();
                transform.position = respawnDirection.position;
                Rigidbody.velocity = respawnDirection.transform.forward * respawnSpeed;
                respawn = false;
            }
        }
    }

    #endregion

    public void SetRandomColor()
    {
        int index = - 1;
        // Redraws until the index differs from the current colour; with a single colour the loop
        // exits at once, and an empty list leaves index 0 with nothing to read.
        do
        {
            index = Random.Range(0, Colors.Count);
        } while (index == CurrentColor && Colors.Count > 1);

        CurrentColor = index;
        Renderer.material.SetColor("_Color", Colors[index]);
    }

    public static void ResetCount()
    {
        Count = 0;
    }
}
