/*
 * Counts ball hits by turning a cylinder 45 degrees per hit and raising the hit sound's pitch.
 * With Angle starting at 0, the eighth hit starts a sequence: BumperCylinder eases toward
 * targetBumperPos, a ball spawns at SpawnPoint, a wait follows, and the cylinder eases back.
 * Update runs these phases as hiding, then spawning, then showing. Collisions only count when none
 * of those phases is running.
 */
using UnityEngine;

public class Bumper : MonoBehaviour
{
    public Transform Cylinder;
    public float Angle;
    public float Bounciness = 5.0f;
    public float MaxSpeed = 50.0f;
    public Transform targetBumperPos;
    public Transform BumperCylinder;
    public Vector3 bumperCylinderStartPos = Vector3.zero;
    public Vector3 diff = Vector3.zero;

    private bool hiding = false;
    private bool showing = false;
    private bool spawning = false;

    public float animTimeTotal = 1.0f;
    public float animTime;
    public float spawningTimeTotal = 1.0f;
    public float spawningTime;
    public Transform SpawnPoint;
    public GameObject BallPrefab;

    public AudioSource AudioSourceHit = null;
    public AudioSource AudioSourceSpawn = null;

    void Start()
    {
        bumperCylinderStartPos = BumperCylinder.transform.position;
        diff = targetBumperPos.position - bumperCylinderStartPos;
    }

    void Update()
    {
        if (hiding || showing)
        {
            animTime -= Time.deltaTime;

            if(animTime > 0)
            {
                // Eases out with a quarter sine: with animTimeTotal 1 and 0.5 s left, p =
                // sin(0.25π) ≈ 0.71 of the way to the target.
                float p = Mathf.Sin((1 - animTime / animTimeTotal) * Mathf.PI * 0.5f);

                if (showing)
                {
                    // Showing runs the same curve backwards, so the cylinder returns from the
                    // target toward its start position.
                    p = 1 - p;
                }

                BumperCylinder.transform.position = bumperCylinderStartPos + p * diff;
            }
            else
            {
                if (hiding)
                {
                    hiding = false;
                    // Resetting animTime here is what gives the later showing phase its full
                    // length, since the spawning branch does not reset it.
                    animTime = animTimeTotal;
                    spawning = true;
                    spawningTime = spawningTimeTotal;
                    Instantiate(BallPrefab, SpawnPoint.position, SpawnPoint.rotation);
                    AudioSourceSpawn.Play();
                }
                else if (showing)
                {
                    showing = false;
                }
            }
        }
        else if(spawning)
        {
            spawningTime -= Time.deltaTime;
            if (spawningTime <= 0)
            {
                showing = true;
                spawning = false;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if(!hiding && !showing && !spawning)
        { 
            var ball = collision.collider.gameObject.GetComponent<Ball>();
            if (ball != null)
            {
                Hit();

                // Scales the ball's velocity by Bounciness, then clamps the magnitude to MaxSpeed
                // while keeping the direction; for example, speed 12 × 5 = 60 becomes 50.
                ball.Rigidbody.velocity *= Bounciness;

                if (ball.Rigidbody.velocity.magnitude > MaxSpeed)
                {
                    ball.Rigidbody.velocity = ball.Rigidbody.velocity.normalized * MaxSpeed;
                }
            }
        }
    }

    public void Hit()
    {
        Angle -= 45;
        Cylinder.rotation = Quaternion.Euler(0, 0, Angle);
        // Angle steps 0, -45, … -360; the eighth hit reaches -360, runs Action and resets the
        // count to zero.
        if (Angle <= -355)
        {
            Action();
            Angle = 0;

            AudioSourceHit.pitch = 2.25f;
            AudioSourceHit.Play();
        }
        else
        {
            // Pitch rises with the number of hits so far: -45 gives 1.0, -90 gives 1.25, and so on
            // up to -315, which gives 2.0.
            if (Angle > -46)
            {
                AudioSourceHit.pitch = 1.0f;
            }
            else if (Angle > -91)
            {
                AudioSourceHit.pitch = 1.25f;
            }
            else if (Angle > -136)
            {
                AudioSourceHit.pitch = 1.42f;
            }
            else if (Angle > -181)
            {
                AudioSourceHit.pitch = 1.5f;
            }
            else if (Angle > -226)
            {
                AudioSourceHit.pitch = 1.58f;
            }
            else if (Angle > -271)
            {
                AudioSourceHit.pitch = 1.83f;
            }
            else if (Angle > -316)
            {
                AudioSourceHit.pitch = 2.00f;
            }

            AudioSourceHit.Play();
        }
    }

    public void Action()
    {
        hiding = true;
        animTime = animTimeTotal;
    }
}
