/*
 * Deactivates this object's parent, which also hides this object and its siblings.
 */
using UnityEngine;

public class FadeAnimEvent : MonoBehaviour {

	public void DisableFadeTransitionHolder(){
		transform.parent.gameObject.SetActive(false);
	}
}
