using UnityEngine;
using System;

/// <summary>
/// U ianim type selector.
/// </summary>
public class UIComponentAnimator : MonoBehaviour
{
	/// <summary>
	/// The type of the selector.
	/// </summary>
	public AnimType exitAnimType;

    /// <summary>
    /// The default position.
    /// </summary>
    public Vector3 defaultPos;

    /// <summary>
    /// The rt.
    /// </summary>
    private RectTransform rt;

    /// <summary>
    /// The off screen position.
    /// </summary>
    private Vector3 offScreenPos;

    /// <summary>
    /// The is first.
    /// </summary>
    private bool isFirst = true;

	/// <summary>
	/// Anim type.
	/// </summary>
	public enum AnimType
	{
		Up,
		Down,
		Left,
		Right
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// The first enable comes before Start has set rt, so only later enables replay the enter
		// animation.
		if(!isFirst) { this.ExecuteAnimEnter(); }
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
        rt = (RectTransform)this.transform;
        DecideOffScreenPos();
        // At first start the panel snaps off screen in 0.1 s and then enters, so it always starts
        // from the off-screen point.
        this.ExecuteAnimExit(()=>{ ExecuteAnimEnter(); isFirst = false; }, 0.1f);
	}

    /// <summary>
    /// Decides the off screen position.
    /// </summary>
    private void DecideOffScreenPos()
    {
        switch(exitAnimType)
        {
            case AnimType.Up:
                offScreenPos = new Vector3(defaultPos.x, defaultPos.y + 200, defaultPos.z);
            break;
            case AnimType.Down:
                offScreenPos = new Vector3(defaultPos.x, defaultPos.y - 200, defaultPos.z);
            break;
            case AnimType.Left:
                offScreenPos = new Vector3(defaultPos.x - 200, defaultPos.y, defaultPos.z);
            break;
            case AnimType.Right:
                offScreenPos = new Vector3(defaultPos.x + 200, defaultPos.y, defaultPos.z);
            break;
        }
    }

    /// <summary>
    /// Executes the anim enter.
    /// </summary>
    private void ExecuteAnimEnter()
    {
        // Ignores time scale so panels still animate while the game is paused.
        LeanTween.move(rt, defaultPos, 0.3f).setEase(LeanTweenType.easeOutQuad).setIgnoreTimeScale(true);
    }

    /// <summary>
    /// Executes the anim exit.
    /// </summary>
    /// <param name="callback">Callback.</param>
    /// <param name="animTime">Anim time.</param>
    public void ExecuteAnimExit(Action callback, float animTime = 0.3f)
    {
        LeanTween.move(rt, offScreenPos, animTime).setEase(LeanTweenType.easeInQuad).setIgnoreTimeScale(true).setOnComplete(callback);
    }
}
