/*
 * Loads the first sprite, and the second unless singleImage is set, from the local backgrounds
 * bundle into two renderers, and fades layer 1 of the parent's Animator toward the given goal.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour {
    public SpriteRenderer imageLeft;
    public SpriteRenderer imageRight;
    public bool singleImage = false;

    Animator animator;

    void Start() {
        animator = transform.parent.GetComponent<Animator>();
        imageLeft.sprite = AssetsController.Instance.bundleForLocalBackgrounds.LoadAllAssets<Sprite>()[0];
        if (!singleImage)
            imageRight.sprite = AssetsController.Instance.bundleForLocalBackgrounds.LoadAllAssets<Sprite>()[1];

    }
    public void SetPrologue(int status) {
        StartCoroutine(ChangePrologueSmooth(status));
    }

    /// <summary>
    /// For goal 1 the weight climbs from 0; for goal 0 it falls from 1 after a half-second wait. At
    /// Time.deltaTime * 2 per frame either fade takes about half a second, and the last line pins
    /// the weight to the exact goal.
    /// </summary>
    System.Collections.IEnumerator ChangePrologueSmooth(float goal) {
        float wToChange = 1 - goal;
        if (goal == 0) {
            yield return new WaitForSeconds(0.5f);
            while (wToChange > goal) {
                animator.SetLayerWeight(1, wToChange);
                wToChange -= Time.deltaTime * 2;
                yield return null;
            }
        }
        else {
            while (wToChange < goal) {
                animator.SetLayerWeight(1, wToChange);
                wToChange += Time.deltaTime * 2;
                yield return null;
            }
        }
        animator.SetLayerWeight(1, goal);
    }
}
