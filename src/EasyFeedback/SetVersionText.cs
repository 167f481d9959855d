using UnityEngine;
using UnityEngine.UI;

namespace EasyFeedback
{
	/// <summary>
	/// Prints the version number to a Text component.
	/// </summary>
	public class SetVersionText : MonoBehaviour
	{
		/// <summary>
		/// A prefix to prepend before the version number.
		/// Set in editor.
		/// </summary>
		public string Prefix;
		/// <summary>
		/// A suffix to append after the version number.
		/// Set in editor.
		/// </summary>
		public string Suffix;

		/// <summary>
		/// The version number.
		/// </summary>
		public string VersionNumber;

		// Use this for initialization
		void Start()
		{
			// get the text component on the object.
			Text textComponent = GetComponent<UnityEngine.UI.Text>();

			// set the text value
			textComponent.text = Prefix + VersionNumber + Suffix;
		}
	}
}
