/*
 * Sets GlobalVariables.disableGUI while the pointer is pressed on, or dragging, this control. It
 * clears the flag when a drag ends or when a release ends no drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollBarDisableRotOfModel : MonoBehaviour, IPointerUpHandler, IPointerDownHandler,IBeginDragHandler,IEndDragHandler
{

    public void OnBeginDrag(PointerEventData eventData)
    {
        GlobalVariables.disableGUI = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GlobalVariables.disableGUI = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GlobalVariables.disableGUI = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release during a drag leaves the flag set; OnEndDrag clears it instead.
        if (!eventData.dragging)
        {
            GlobalVariables.disableGUI = false;
        }
    }
}
