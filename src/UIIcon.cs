/*
 * Sets the sprite, looked up by icon name, and the tint of the Image on the same object; Awake
 * caches the Image and Initialize does nothing if none is attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIcon : MonoBehaviour {

    #region Public Variables

    #endregion

    #region Private Variables

    Image _icon;

    #endregion
	// Use this for initialization
	void Awake () 
    {
		_icon = GetComponent<Image>();
	}

    public void Initialize(string iconName, Color c)
    {
        if (_icon != null)
        {
            _icon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(iconName);
            _icon.color = c;
        }
    }

}
