/*
 * Counts the balls inside its trigger. It turns the boost on while more than half of Ball.MAX
 * balls exist but fewer than half sit in the trap.
 */
using UnityEngine;

public class MarbleTrap : MonoBehaviour
{
    public int balls = 0;
    public GameObject boost;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Both halves use integer division. If Ball.MAX were 10, six balls in play with four
        // trapped would turn the boost on.
        if (Ball.Count > Ball.MAX / 2 && balls < Ball.MAX / 2)
        {
            boost.SetActive(true);
        }
        else
        {
            boost.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Ball ball = other.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            balls++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        Ball ball = other.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            balls--;
        }
    }
}
