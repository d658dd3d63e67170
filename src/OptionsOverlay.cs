/*
 * Switches between the options overlay and the control panel. Clicking options shows the panel and
 * enables start, and the overlay comes back when the panel raises its hidden event.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsOverlay : MonoBehaviour
{
    public Canvas ControlPanelCanvas;
    public Canvas OptionsOverlayCanvas;
    public Button StartButton;

    // Start is called before the first frame update
    void Start()
    {
        ControlPanelScript.Instance.OnControlPanelHidden += OnControlPanelHidden;
    }

    public void OnOptionsClicked()
    {
        StartButton.interactable = true;
        ControlPanelCanvas.enabled = true;
        OptionsOverlayCanvas.enabled = false;
    }

    void OnControlPanelHidden()
    {
        OptionsOverlayCanvas.enabled = true;
    }
}
