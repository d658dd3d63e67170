using UnityEngine;
using UnityEngine.SceneManagement;

public class DisplayScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Debug.Log("displays connected: " + Display.displays.Length); /* Debug output found Number of Displays..*/

        // Display.displays[0] is the primary, default display and is always ON.
        // Check if a second display is available and activate it.
        if (Display.displays.Length > 1)
        {
            Display.displays[1].Activate();
        }
    }

}
