using UnityEngine;

public class Menu : MonoBehaviour {

	//poseduje 
	private Animator _animator;
	private CanvasGroup _canvasGroup;

	public void Awake(){
		

		_animator = GetComponent<Animator> ();
		_canvasGroup = GetComponent<CanvasGroup> ();
		var _rect = GetComponent<RectTransform> ();
		// Zeroing both offsets stretches the panel to fill its anchors.
		_rect.offsetMax = _rect.offsetMin = new Vector2 (0, 0);

	}

	//property koji se poziva iz menu mngr
	public bool IsOpen{
		get{
			return _animator.GetBool (MenuManager.anim_isOpen);
		}
		set{
			_animator.SetBool (MenuManager.anim_isOpen, value);
		}
	}

	public void ResetObject()
	{
		gameObject.SetActive(false);
	}

	void Update(){

		//i see it as it is just a fail safe vs. user accidents

		if(_animator.GetCurrentAnimatorStateInfo(0).IsName("Open")){
			_canvasGroup.interactable = _canvasGroup.blocksRaycasts = true;
		} else {
			_canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;
		}
	}
}
