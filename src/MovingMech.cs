/*
 * Moves an object back and forth on a sine curve between its start position and the target's start
 * position.
 */
using UnityEngine;

public class MovingMech : MonoBehaviour
{
    public Transform TargetTransform;
    public float speed = 1.5f;
    public float timeOffset = 0;

    private Vector3 startPosition = Vector3.zero;
    private Vector3 targetPosition = Vector3.zero;
    private Vector3 diff = Vector3.zero;

    private float time = 0;


    void Start()
    {
        startPosition = transform.position;
        targetPosition = TargetTransform.position;
        diff = targetPosition - startPosition;
    }

    void Update()
    {
        // The sine is mapped to 0..1: phase 0 gives the midpoint and π/2 gives the target. time
        // advances only through Tick, so without Tick calls the object holds still.
        float lerp = (Mathf.Sin(time * speed + timeOffset) + 1.0f) * 0.5f;
        transform.position = startPosition + lerp * diff;
    }

    public void Tick(float deltaTime)
    {
        time += deltaTime;
    }
}
