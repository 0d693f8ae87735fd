/*
 * Draws one battery pip. GiveCharge shows its fill with a short vertical bounce and ConsumeCharge
 * hides it at once. While the pip is enabled, two static events from UIBatteryBar switch its
 * colours between the normal and low-battery tints.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBatteryPip : MonoBehaviour {
    public GameObject FillObj;
    public Image FillImg;
    public Image GlowImg;

    /// <summary>
    /// Glow colours share the fill tint but use alpha 75 out of 255, so the glow stays faint.
    /// </summary>
    private Color32 normCol = new Color32(200, 255, 180, 255);
    private Color32 normGlowCol = new Color32(200, 255, 180, 75);

    private Color32 lowBatteryCol = new Color32(255, 180, 180, 255);
    private Color32 lowBatteryGlowCol = new Color32(255, 180, 180, 75);

    void OnEnable () {
        UIBatteryBar.lowBatteryIndication += UIBatteryBar_lowBatteryIndication;
        UIBatteryBar.normalBatteryIndication += UIBatteryBar_normalBatteryIndication;
    }

    void OnDisable () {
        UIBatteryBar.lowBatteryIndication -= UIBatteryBar_lowBatteryIndication;
        UIBatteryBar.normalBatteryIndication -= UIBatteryBar_normalBatteryIndication;
    }

    void UIBatteryBar_normalBatteryIndication () {
        ResetFillImg();
    }

    void UIBatteryBar_lowBatteryIndication () {
        LowBatteryChangeColor();
    }

    public void Initialize () {
        Reset();
    }

    public void GiveCharge () {
        ShowFill();
    }

    public void ConsumeCharge () {
        HideFill();
    }

    void ShowFill () {
        FillObj.SetActive(true);
        // Stretches the fill to 1.8 times its height over 0.4 seconds, then shrinks it back to 1
        // over another 0.4.
        LeanTween.scaleY(FillObj, 1.8f, 0.4f).setOnComplete(() => {
                LeanTween.scaleY(FillObj, 1f, 0.4f);
            });
    }

    void HideFill () {
        FillObj.SetActive(false);
    }

    void ResetFillImg () {
        FillImg.color = normCol;
        GlowImg.color = normGlowCol;
    }

    void LowBatteryChangeColor () {
        FillImg.color = lowBatteryCol;
        GlowImg.color = lowBatteryGlowCol;
    }

    /// <summary>
    /// Leaves the pip filled and in normal colours, which AddNewPip relies on when it adds every
    /// new pip to filledPips.
    /// </summary>
    public void Reset () {
        ResetFillImg();
        ShowFill();
    }
}
