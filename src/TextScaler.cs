/*
 * Shrinks a Text's font size when its RectTransform is wider than textContainerSize. Each pass
 * resets the size to fontSize, waits one frame before reading the width, then scales the size down
 * in proportion; for example, fontSize 40 with width 1000 against a limit of 800 gives 32.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TextScaler : MonoBehaviour
{
    public float textContainerSize;
    public float marginsInPercent = 20f;
    private bool inCoroutine;
    public int fontSize;

    private void OnEnable()
    {
        // Skips starting another pass while one is still waiting for its frame.
        if (!inCoroutine)
        {
            AdjustText();
        }
    }

    private void Start()
    {
        GetComponent<Text>().fontSize = fontSize;
        // Replaces any value set in the Inspector. For example, a 1080x1920 screen with 20 percent
        // margins gives 1080 × 0.6 × 0.625 × 4 = 1620.
        textContainerSize = Screen.width * (1 - marginsInPercent * 0.02f) * (1200f / Screen.height) * 4;
        AdjustText();
    }

    public void AdjustText()
    {
        GetComponent<Text>().fontSize = fontSize;
        StartCoroutine(AdjustTextNextFrame());
    }

    IEnumerator AdjustTextNextFrame()
    {
        inCoroutine = true;
        yield return null;
        if (GetComponent<RectTransform>().sizeDelta.x > textContainerSize)
        {
            GetComponent<Text>().fontSize = (int)(fontSize * textContainerSize / GetComponent<RectTransform>().sizeDelta.x);
        }
        inCoroutine = false;
    }
}
