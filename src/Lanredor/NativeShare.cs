/*
 * Opens the Android share sheet with a text message followed by the app's store page link. Start
 * builds the link from the package name, and Share ignores requests while one is in progress.
 * ShareContent waits one second, then builds a plain-text send intent and starts a chooser for it.
 */
using UnityEngine;
using System.Collections;

namespace Lanredor
{
public class NativeShare : MonoBehaviour {

		public string subject;
		public string ShareMessage;
		private string url = string.Empty;
		bool isProcessing;

		void Start()
		{
			url = "https://play.google.com/store/apps/details?id=" + AndroidNativeFunctions.GetAppInfo().packageName;
		}

		public void Share()
		{
			// isProcessing stays true through the one-second wait, so taps during it are ignored.
			if (!isProcessing)
			{
				StartCoroutine(ShareContent());
			}
		}

		public IEnumerator ShareContent(){
			isProcessing = true;

		    yield return new WaitForSeconds(1f);

			if (!Application.isEditor)
			{
				//share intent
				AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
				intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), ShareMessage);    
				intentObject.Call<AndroidJavaObject>("setType", "text/plain");
									
				// Replaces the EXTRA_TEXT set above, so the shared text is the message, a space
				// and the store URL.
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), ShareMessage + " " + url);    
				intentObject.Call<AndroidJavaObject>("setType", "text/plain");

				AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");
				AndroidNativeFunctions.currentActivity.Call("startActivity",chooser);
			}
    
  		  isProcessing = false;

		}



	}
}
