/*
 * Compares a value with a reference on two sliders: the upper one shows the smaller of the two in
 * NormalColor, and the lower one shows the larger, tinted by whether the value fell below the
 * reference.
 */
using UnityEngine;
using UnityEngine.UI;
public class UISliderParamReferenceAdjuster : MonoBehaviour {

    public Slider UpperSlider;
    public Slider LowerSlider;
    public Color PositiveColor = Color.blue;
    public Color NegativeColor = Color.red;
    public Color NormalColor = Color.green;

    private float refVal;

    private Image upperFillImg;
    private Image lowerFillImg;


    void Awake()
    {
        upperFillImg = UpperSlider.fillRect.gameObject.GetComponent<Image>();
        lowerFillImg = LowerSlider.fillRect.gameObject.GetComponent<Image>();
    }
    public void SetNewValue(float refval,float newval)
    {
        refVal = refval;
        ProcessNewValue(newval);
    }

    void ProcessNewValue(float val)
    {
        // With reference 10, value 7 gives upper 7 and lower 10 in NegativeColor; value 12 gives
        // upper 10 and lower 12 in PositiveColor; equal values take the positive branch.
        if(val<refVal)
        {
            UpperSlider.value = val;
            upperFillImg.color = NormalColor;
            LowerSlider.value = refVal;
            lowerFillImg.color = NegativeColor;

        }
        else
        {
            UpperSlider.value = refVal;
            upperFillImg.color = NormalColor;
            LowerSlider.value = val;
            lowerFillImg.color = PositiveColor;
        }        
    }
}
