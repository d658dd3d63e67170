/*
 * When a Ball enters this trigger, it arms the ball's respawn: after Pause seconds Ball.Update
 * relaunches it from Direction at Speed.
 */
using UnityEngine;

public class BallSwaper : MonoBehaviour
{ 
    public Transform Direction;

    protected float timer;
    public Ball Ball;
    public float Speed = 10.0f;
    public float Pause = 1.0f;
    
    void Start()
    {
    
    }

    void OnTriggerEnter(Collider other)
    {
        var ball = other.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            ball.respawnTimer = Pause;
            ball.respawn = true;
            ball.respawnSpeed = Speed;
            ball.respawnDirection = Direction;
        }
    }
}
