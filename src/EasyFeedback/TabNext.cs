using UnityEngine;
using UnityEngine.UI;

namespace EasyFeedback
{
	/// <summary>
	/// This script provides tabbing functionality for UI input fields,
	/// allowing you to tab forwards and shift+tab backwards.
	/// </summary>
	public class TabNext : MonoBehaviour
	{
		/// <summary>
		/// The input field to tab to when tabbing forwards.
		/// </summary>
		public InputField Next;
		/// <summary>
		/// The input field to tab to when shift+tabbing backwards.
		/// </summary>
		public InputField Previous;

		/// <summary>
		/// Shift decides the direction: Tab alone goes to Next, Shift+Tab to Previous. Either move
		/// happens only while this field has focus.
		/// </summary>
		void Update()
		{

            if (Next != null && GetComponent<InputField>().isFocused && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKeyDown(KeyCode.Tab))
            {
                // This field stops taking input before focus moves to the other field.
                GetComponent<InputField>().DeactivateInputField();
                Next.Select();
                Next.ActivateInputField();
            }
            else if (Previous != null && GetComponent<InputField>().isFocused && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && Input.GetKeyDown(KeyCode.Tab))
            {
                GetComponent<InputField>().DeactivateInputField();
                Previous.Select();
                Previous.ActivateInputField();
            }
		}


    }
}
