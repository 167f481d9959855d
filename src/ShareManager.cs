/*
 * Copies a UI Image's sprite pixels into a new texture, saves them as a PNG under the game data
 * path, and passes that file to an Android activity method for sharing. SetShareDesign stores the
 * image and starts the ShareDesign coroutine, which builds the texture after the frame ends and
 * then calls ShareTo. An image named Pic is copied unchanged; any other image is turned a quarter
 * turn, swapping width and height. textureShare is kept until the next run destroys it.
 */
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;


public class ShareManager : MonoBehaviour
{
    private Texture2D textureShare;
    public Image uiImgShare;
    private Sprite sprite;
    public bool grab;


    private void Awake()
    {
    }


    public void SetShareDesign(Image img)
    {
        if (img != null)
        {
            uiImgShare = img;
            StartCoroutine("ShareDesign");
        }
        else
        {
            Debug.LogError("SetShareDesign get null for Image UI");
        }
    }

    IEnumerator ShareDesign()
    {
        // Frees the texture from the previous share before a new one is made.
        DestroyImmediate(textureShare);

        yield return new WaitForEndOfFrame();

        if (uiImgShare.name == "Pic")
        {
            textureShare = new Texture2D((int)uiImgShare.sprite.rect.width, (int)uiImgShare.sprite.rect.height,
                TextureFormat.RGB24, false);

            // GetPixels needs the sprite's texture to be readable. The rect picks the sprite's
            // region within its texture.
            textureShare.SetPixels(uiImgShare.sprite.texture.GetPixels((int)uiImgShare.sprite.rect.x,
                (int)uiImgShare.sprite.rect.y, (int)uiImgShare.sprite.rect.width, (int)uiImgShare.sprite.rect.height));
        }
        else
        {
            textureShare = new Texture2D((int)uiImgShare.sprite.rect.height, (int)uiImgShare.sprite.rect.width,
                TextureFormat.RGB24, false);

            Color[] sourceColors = uiImgShare.sprite.texture.GetPixels((int)uiImgShare.sprite.rect.x,
                (int)uiImgShare.sprite.rect.y, (int)uiImgShare.sprite.rect.width, (int)uiImgShare.sprite.rect.height);

            int width = (int)uiImgShare.sprite.rect.width;
            int height = (int)uiImgShare.sprite.rect.height;

            Color[] rotatedColors = new Color[width * height];

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Rotates a quarter turn counterclockwise, with y pointing up. For example, in
                    // a 3x2 sprite the pixel at x=0, y=0 lands at index 0*2+1=1, which is x=1, y=0
                    // of the 2x3 texture.
                    rotatedColors[j * height + (height - 1 - i)] = sourceColors[i * width + j];
                }
            }

            textureShare.SetPixels(rotatedColors);
        }

        // Uploads without mipmaps and keeps the texture readable, which EncodeToPNG requires.
        textureShare.Apply(false, false);

        yield return new WaitForEndOfFrame();

        yield return null;

        byte[] bytes = textureShare.EncodeToPNG();

        // The same file is overwritten on every share, and ShareTo sends exactly this path.
        System.IO.File.WriteAllBytes(GlobalVariables.GetDataPath() + "/ShareScreenShoot.png", bytes);

        
        if (textureShare == null)
        {
            Debug.LogError("Textura screen shoot shared je prazna - null");
        }

        yield return null;

        ShareTo();
    }

    /// <summary>
    /// Calls the activity's ShareToAll with the PNG path and Aplikacija.Instance.rateUrlGooglePlay.
    /// Unlike AndroidExtension, this method does not catch exceptions.
    /// </summary>
    public void ShareTo()
    {
        string methodName = "ShareToAll";

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call(methodName, GlobalVariables.GetDataPath() + "/ShareScreenShoot.png", Aplikacija.Instance.rateUrlGooglePlay);
        }
    }

}
