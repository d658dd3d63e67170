/*
 * Removes any ball that enters this trigger by calling its Delete method; other colliders are
 * ignored.
 */
using UnityEngine;

public class KillerTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        Ball ball = other.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            ball.Delete();
        }
    }
}
