/*
 * Plays a ticking sound whose volume and repeat interval follow the rigidbody's angular speed,
 * normalised to 0..1 against maxSpeed. Nothing happens while the body is still.
 */
using UnityEngine;

public class ClockworkAudio : MonoBehaviour
{
    public Rigidbody Rigidbody;
    public AudioSource AudioSource;
    public float elapsedTime = 0.0f;
    public float targetTime = 0.0f;

    public float angularVelocity = 0.0f;
    public float speedFactor = 1.0f;
    public float maxSpeed = 10.0f;
    public float minimumTargetTime = 0.25f;

    void Start ()
    {

    }

    void Update()
    {
        angularVelocity = Rigidbody.angularVelocity.magnitude;
        var ma = Mathf.Min(angularVelocity, maxSpeed) / maxSpeed;

        if (ma > 0)
        {
            float factor = 0.0f;
            // Volume rises linearly and reaches full at half of maxSpeed, then stays at 1 above
            // that.
            if (ma > 0.5f)
            {
                factor = 1;
            }
            else
            {
                factor = ma / 0.5f;
            }

            AudioSource.volume = factor;

            ma = 1-ma;

            // Faster spin shortens the interval: at ma 0.8 and speedFactor 1 the interval is 0.2,
            // which is raised to the 0.25 minimum.
            targetTime = ma * speedFactor;

            if (targetTime < minimumTargetTime)
            {
                targetTime = minimumTargetTime;
            }

            elapsedTime += Time.deltaTime;
            if (elapsedTime >= targetTime)
            {
                if (!AudioSource.isPlaying)
                {
                    AudioSource.Play();
                }

                elapsedTime = 0.0f;
            }
        }
    }
}
