/*
 * Component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;


public class PuzzleGenerationScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
