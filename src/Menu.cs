using UnityEngine;

public class Menu : MonoBehaviour {

	//poseduje 
	private Animator _animtor;
	private CanvasGroup _cancvasGroup;

	public void Awake(){
		

		_animtor = GetComponent<Animator> ();
		_cancvasGroup = GetComponent<CanvasGroup> ();
		var _rect = GetComponent<RectTransform> ();
		// Zeroing both offsets stretches the panel to fill its anchors.
		_rect.offsetMax = _rect.offsetMin = new Vector2 (0, 0);

	}

	//property koji se poziva iz menu mngr
	public bool IsOpen{
		get{
			return _animtor.GetBool (MenuManager.anim_isOpen);
		}
		set{
			_animtor.SetBool (MenuManager.anim_isOpen, value);
		}
	}

	public void ResetObject()
	{
		gameObject.SetActive(false);
	}

	void Update(){

		//i see it as it is just a fail safe vs. user accidents

		if(_animtor.GetCurrentAnimatorStateInfo(0).IsName("Open")){
			_cancvasGroup.interactable = _cancvasGroup.blocksRaycasts = true;
		} else {
			_cancvasGroup.interactable = _cancvasGroup.blocksRaycasts = false;
		}
	}
}
