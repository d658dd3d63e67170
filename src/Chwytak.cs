/*
 * Drives a gate and a water level from the number of live balls. The target water scale grows
 * linearly with Ball.Count and reaches openScale at Ball.MAX. While the water is below openScale,
 * it moves toward that target at a fixed rate. Once it reaches openScale, a timer that rises while
 * open and falls while closed eases the gate rotation, indicator height and water scale between
 * their closed and open values. When closing pulls the water back below openScale, control returns
 * to the first branch.
 */
using UnityEngine;

public class Chwytak : MonoBehaviour
{
    public bool open = true;

    public float totalTime = 3.0f;
    public float openRotation = 0;
    public float closedRotation;
    public float time = 0;
    public Transform indicator;
    public float openPosition;
    public float closedPosition;
    public Transform waterLevel;

    public float openScale;
    public float closedScale;
    public float baseScale;
    public float waterLevelChangeSpeed = 1.0f;

    void Update()
    {
        // Example: base 1, open 3, MAX 8 and Count 4 give 4/8 × 2 + 1 = 2; with openScale above
        // baseScale, open becomes false only when Count exceeds MAX.
        float waterLevelTarget = (float)Ball.Count / Ball.MAX * (openScale - baseScale) + baseScale;
        if (waterLevelTarget > openScale)
        {
            open = false;
        }
        else
        {
            open = true;
        }
        if (waterLevel.localScale.y < openScale)
        {
            // At or above MAX, the target is pinned to openScale, so the water can reach the
            // threshold that hands control to the gate branch.
            if(Ball.Count >= Ball.MAX)
            {
                waterLevelTarget = openScale;
            }

            if (waterLevel.localScale.y > waterLevelTarget)
            {
                float newScale = waterLevel.localScale.y - Time.deltaTime * waterLevelChangeSpeed;

                if(newScale < waterLevelTarget)
                {
                    newScale = waterLevelTarget;
                }

                waterLevel.transform.localScale = new Vector3(waterLevel.transform.localScale.x, newScale, waterLevel.transform.localScale.z);
            }
            else if (waterLevel.localScale.y < waterLevelTarget)
            {
                float newScale = waterLevel.localScale.y + Time.deltaTime * waterLevelChangeSpeed;

                if (newScale > waterLevelTarget)
                {
                    newScale = waterLevelTarget;
                }

                waterLevel.transform.localScale = new Vector3(waterLevel.transform.localScale.x, newScale, waterLevel.transform.localScale.z);
            }
        }
        else
        {
            if (open)
            {
                time += Time.deltaTime;
                if (time > totalTime)
                {
                    time = totalTime;
                }
            }
            else
            {
                time -= Time.deltaTime;
                if (time < 0)
                {
                    time = 0;
                }
            }

            // Quarter-sine easing of time/totalTime gives d from 0, meaning closed values, to 1,
            // meaning open values.
            float d = Mathf.Sin((time / totalTime) * Mathf.PI * 0.5f);

            float zAngle = d * (openRotation - closedRotation) + closedRotation;
            float position = d * (openPosition - closedPosition) + closedPosition;
            float waterScale = d * (openScale - closedScale) + closedScale;

            this.transform.rotation = Quaternion.Euler(0, 0, zAngle);
            indicator.transform.position = new Vector3(indicator.transform.position.x, position, indicator.transform.position.z);
            waterLevel.transform.localScale = new Vector3(waterLevel.transform.localScale.x, waterScale, waterLevel.transform.localScale.z);
        }
    }
}
