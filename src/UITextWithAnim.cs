/*
 * Sets up a pooled text label with an optional icon that plays through a sibling
 * UIComponentEnterAnimator. The text, font size, icon, and whether the animator returns the object
 * to the pool after its animation are all set per use.
 */
using UnityEngine;
using UnityEngine.UI;
public class UITextWithAnim : MonoBehaviour, IResetToDefaults
{
    public Text TextField;
    public Image IconOptional;

    private UIComponentEnterAnimator uianimScript;

    void Awake()
    {
        uianimScript = GetComponent<UIComponentEnterAnimator>();
    }
    public void Initialize(string txtMsg,UIComponentEnterAnimator.AnimSpeed speed, int fontSize = 60,bool isAutoReturnToPool=true,string iconID="")
    {
        Initialize(txtMsg, fontSize, isAutoReturnToPool,iconID);
        uianimScript.animSpeed = speed;
    }

    public void Initialize(string txtMsg, int fontSize = 60, bool isAutoReturnToPool = true,string iconID = "")
    {
        TextField.text = txtMsg;
        IconOptional.sprite = SpritesManager.Instance.GetUIIconFor(iconID);
        TextField.fontSize = fontSize;
        uianimScript.isAutoReturnToPoolAfterAnim = isAutoReturnToPool;
    }

    public void ResetToDefaults()
    {
        // Each reuse from the pool starts with auto-return off until Initialize sets it again.
        uianimScript.isAutoReturnToPoolAfterAnim = false;
    }
}
