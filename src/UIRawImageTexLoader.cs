/*
 * Shows a downloaded image in a RawImage, keeping it fully transparent until the texture arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIRawImageTexLoader : MonoBehaviour, IResetToDefaults {
    public RawImage rawImg;
    private Color defCol;
    void Awake() {
        defCol = Color.white;
        defCol.a = 0;
        rawImg.color = defCol;
    }

    public void Initialize(string imgURL) {
        rawImg.color = defCol;
        StartCoroutine(LoadImage(imgURL));
    }

    /// <summary>
    /// WWW yields until the download ends; on success the texture is set and the image made opaque,
    /// while on error it stays hidden.
    /// </summary>
    IEnumerator LoadImage(string url) {
        WWW www = new WWW(url);
        yield return www;
        if(www.error == null) {
            Debug.LogWarning("loaded icon!");
            rawImg.texture = www.texture;
            rawImg.color = Color.white;
        }else {
            Debug.LogWarning("Couldnt load icon!");
        }
    }

    /// <summary>
    /// Hides the image again but does not stop a running download, which can still show it when it
    /// finishes.
    /// </summary>
    public void ResetToDefaults() {
        rawImg.color = defCol;
    }
}
