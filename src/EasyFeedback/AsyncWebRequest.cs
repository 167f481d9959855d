using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace EasyFeedback
{
	/// <summary>
	/// Utility class for sending WWW requests.
	/// </summary>
	public class AsyncWebRequest
	{
		/// <summary>
		/// The WWW request.
		/// </summary>
		public UnityWebRequest Request;

		/// <summary>
		/// Any exception that may have occurred while uploading.
		/// </summary>
		public Exception UploadException;
		/// <summary>
		/// Number of times to attempt the upload.
		/// </summary>
		public int Attempts = 3;

		/// <summary>
		/// How long to wait for the request to time out, in seconds.
		/// </summary>
		public float Timeout = 15.0f;

		/// <summary>
		/// Tracks how long we've been working on a request
		/// </summary>
		private float elapsedTime = 0.0f;

		/// <summary>
		/// Create a POST request asynchronously.
		/// </summary>
		/// <param name="uri">The url of your php script.</param>
		/// <param name="data">The data to be sent with the web request.</param>
		/// <param name="onFinished">An action to be called when upload is finished.</param>
		/// <returns>Usable as a coroutine</returns>
		public IEnumerator Post(string uri, WWWForm data, Action<UnityWebRequest, Exception> onFinished = null)
		{
			Request = UnityWebRequest.Post(uri, data);

			// wait for request to finish
			yield return sendRequest();

			// Runs even when every attempt timed out; UploadException is then null.
			if (onFinished != null)
				onFinished(Request, UploadException);
		}

		/// <summary>
		/// Sends a request, getting the data at a certain url.
		/// </summary>
		/// <param name="uri">The url of the page</param>
		/// <param name="onFinished">An action to be called upon completion.</param>
		/// <returns></returns>
		public IEnumerator Get(string uri, Action<UnityWebRequest, Exception> onFinished = null)
		{
			// create the request
			Request = UnityWebRequest.Get(uri);

			// wait for request to finish
			yield return sendRequest();

			if (onFinished != null)
				onFinished(Request, UploadException);
		}

		/// <summary>
		/// Sends the request.
		/// </summary>
		/// <returns>Waits for end of frame until the request is done.</returns>
		private IEnumerator sendRequest()
		{
			// Attempts is counted down on the field itself, so every Post or Get on this instance
			// draws from the same retry budget.
			while (Attempts > 0)
			{
				// no more tries!
				Attempts--;

				AsyncOperation op = null;

				try
				{
					// A throw from Send ends the loop at once with no retry; the exception is then
					// passed to onFinished.
					op = Request.Send();
				}
				catch (Exception webEx)
				{
					// exception during web request.
					UploadException = webEx;
					break;
				}

				// The timer restarts on each attempt, so every try gets the full Timeout.
				elapsedTime = 0;
				while (!op.isDone && elapsedTime < Timeout)
				{
					yield return new WaitForEndOfFrame();
					// Time.deltaTime follows Time.timeScale, so the timeout is measured in game
					// time, not real time.
					elapsedTime += Time.deltaTime;
				}

				// if the request is finished, we're done
				if (op.isDone)
					break;
			} // attempts

		}
	}
}
