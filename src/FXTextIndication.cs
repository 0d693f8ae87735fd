/*
 * Floating text effect drawn by a TextMesh. Initialize sets the message, size and colour, then
 * starts two LeanTween tweens over the same lifetime: one fades the alpha from 1 to 0, the other
 * drifts the object up half a unit. When the fade completes, the object returns to the ObjectPool.
 * Awake keeps the prefab's colour so that ResetToDefaults can restore it on reuse.
 */
using UnityEngine;

public class FXTextIndication : MonoBehaviour, IResetToDefaults {

    Color col;
    TextMesh text;
    Color tempCol;


    void Awake()
    {
        text = GetComponent<TextMesh>();
        col = text.color;
    }
    // Use this for initialization
    public void Initialize(string message, float lifeTime = 1.5f, int fontSize = 30,Color? color = null)
    {
        // A null colour falls back to white, not to the colour saved in Awake.
        if (color == null)
            color = Color.white;

        text.text = message;
        text.fontSize = fontSize;
        text.color = color.Value;

        LeanTween.value(gameObject, SetTextAlpha, 1, 0, lifeTime).setOnComplete(OnIndicationComplete);
        LeanTween.move(gameObject, new Vector3(transform.position.x, transform.position.y + 0.5f, 0), lifeTime);
    }
    public void Initialize(string message, Vector3 startPosWorldSpace, float lifeTime = 1.5f,int fontSize = 30,Color? color = null)
    {
        gameObject.transform.position = startPosWorldSpace;
        Initialize(message, lifeTime, fontSize,color);       
    }

    void SetTextAlpha(float alpha)
    {
        tempCol = text.color;
        tempCol.a = alpha;
        text.color = tempCol;
    }
    void OnIndicationComplete()
    {
        ObjectPool.Instance.ReturnItemToPool(gameObject, null);
    }

    public void ResetToDefaults()
    {
        text.color = col;
        text.text = string.Empty;
    }
}
