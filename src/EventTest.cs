using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sets the pixel drag threshold of the EventSystem from a physical distance in centimeters,
/// using the screen DPI.
/// See http://forum.unity3d.com/threads/define-drag-amount-and-direction-threshold-for-event-system.346190/
/// </summary>
public class EventTest : MonoBehaviour
{
    [SerializeField]
    EventSystem eventSystem;

    [SerializeField]
    private float dragThresholdCM = 0.5f;

    private const float inchToCm = 2.54f;

    void Start()
    {
        // Falls back to an EventSystem on this GameObject. If there is none, the threshold is left
        // unchanged.
        if(eventSystem == null)
        {
            eventSystem = GetComponent<EventSystem>();
        }

        SetDragThreshold();
    }

    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            // Example: 0.5 cm at 320 dpi gives 0.5 * 320 / 2.54 ≈ 63 pixels, truncated to an int.
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
    }

}
