/*
 * Shows the up and down scroll arrows from the scrollbar value. Below 0.05 only the up arrow
 * shows, above 0.95 only the down arrow shows, and in between both show.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiceserCustomizationController : MonoBehaviour
{
    public Scrollbar scrollbar;
    public GameObject arrowDown;
    public GameObject arrowUp;

    public void ShowHideArrows()
    {
        if (scrollbar.value < 0.05f)
        {
            arrowUp.SetActive(true);
            arrowDown.SetActive(false);
        }
        else if (scrollbar.value > 0.95f)
        {
            arrowUp.SetActive(false);
            arrowDown.SetActive(true);
        }
        else
        {
            arrowUp.SetActive(true);
            arrowDown.SetActive(true);
        }
    }
}
