/*
 * Notification row with a message and either a named sprite icon or a raw texture. Each Initialize
 * overload sets the text and shows exactly one of the two image objects, hiding the other; the
 * one-argument form uses the exclamation mark icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInfoNotification : MonoBehaviour {

    #region Public variables

	public Text infoText;
	public Image icon;
	public RawImage rawImg;

	#endregion

    #region Private variables

    #endregion

	public void Initialize(string info)
	{
		infoText.text = info;
		icon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor("ExclamationMark");

		HideRawImage();
		ShowImage();
	}


	public void Initialize(string info, string iconName)
	{
		infoText.text = info;
		icon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(iconName);

		HideRawImage();
		ShowImage();
	}

	public void Initialize(string info, Texture tex)
	{
		infoText.text = info;
		rawImg.texture = tex;

		ShowRawImage();
		HideImage();
	}

	void HideImage()
	{
		icon.gameObject.SetActive(false);
	}
	void ShowImage()
	{
		icon.gameObject.SetActive(true);
	}
	void HideRawImage()
	{
		rawImg.gameObject.SetActive(false);
	}
	void ShowRawImage()
	{
		rawImg.gameObject.SetActive(true);
	}
}
