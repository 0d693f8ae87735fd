using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Ui color picker.
/// </summary>
public class UIColorPicker : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    /// <summary>
    /// The pointer.
    /// </summary>
    public GameObject Pointer;

    /// <summary>
    /// The color gradient.
    /// </summary>
    public RawImage ColorGradient;

    public static event Action<Color> colorPicked;

    private RectTransform rt;
    private RectTransform prt;
    private Rect r;
    private Texture2D tex;
    private Color colorRead;

    void Start()
    {
        rt = (RectTransform)ColorGradient.gameObject.transform;
        prt = (RectTransform)Pointer.transform;
        r = rt.rect;
        // The gradient texture must be readable for GetPixel to work.
        tex = (Texture2D)ColorGradient.texture;
    }

    void OnEnable()
    {
        Pointer.SetActive(false);
    }

    /// <summary>
    /// Raises the pointer down event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerDown(PointerEventData eventData)
    {
        Pointer.SetActive(true);
        // The pointer jumps to the screen position and is then clamped to the gradient rectangle.
        Pointer.transform.position = eventData.position;
        ClampPointerToParentAndReadColor();
    }

    /// <summary>
    /// Raises the drag event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnDrag(PointerEventData eventData)
    {
        Pointer.transform.position = eventData.position;
        ClampPointerToParentAndReadColor();
    }

    /// <summary>
    /// Reads the pointer pixel color.
    /// </summary>
    /// <param name="localPoint">Local point.</param>
    private void ReadPointerPixelColor(Vector2 localPoint)
    {    
        // Maps the local position into texture pixels: on a 200-wide rect centred at the pivot
        // with a 256-pixel texture, local x 0 gives (0 + 100) * 256 / 200 = 128.
        int x = Mathf.Clamp((int)(((localPoint.x - r.x) * tex.width) / r.width), 0, tex.width - 1);
        int y = Mathf.Clamp((int)(((localPoint.y - r.y) * tex.height) / r.height), 0, tex.height - 1);
        colorRead = tex.GetPixel(x, y);

        if(colorPicked != null) colorPicked(colorRead);
    }

    /// <summary>
    /// Clamps the pointer to parent and read the color.
    /// </summary>
    private void ClampPointerToParentAndReadColor()
    {
        Vector3 pos = prt.localPosition;
        // Keeps the pointer inside the gradient's rect, so the sampled point never falls outside
        // the image.
        pos.x = Mathf.Clamp(prt.localPosition.x, rt.rect.min.x, rt.rect.max.x);
        pos.y = Mathf.Clamp(prt.localPosition.y, rt.rect.min.y, rt.rect.max.y);
        prt.localPosition = pos;
        ReadPointerPixelColor(pos);
    }
}
