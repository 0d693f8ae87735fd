using UnityEngine;
using System;

/// <summary>
/// Enter animation for UI elements: a delayed scale-in or fade-in, or a float-up fade-out,
/// optionally returning the object to the pool when done.
/// </summary>
public class UIComponentEnterAnimator : MonoBehaviour
{
    /// <summary>
    /// The CG.
    /// </summary>
    public CanvasGroup CG;

    /// <summary>
    /// The type of the anim.
    /// </summary>
    public AnimType animType;

    /// <summary>
    /// The speed of the anim.
    /// </summary>
    public AnimSpeed animSpeed = AnimSpeed.Normal;

    /// <summary>
    /// The anim delay.
    /// </summary>
    public float animDelay;

    /// <summary>
    /// Is auto return to pool after anim.
    /// </summary>
    public bool isAutoReturnToPoolAfterAnim;

    /// <summary>
    /// The event after enter anim has finished.
    /// </summary>
    public static event Action<GameObject> enterAnimComplete;

    /// <summary>
    /// Anim speed default is 2.
    /// </summary>
    public enum AnimSpeed
    {
        /// <summary>
        /// The value is in quarter seconds for scaling and half seconds for fading: Normal is 0.5 s
        /// to scale and 1 s for float-up.
        /// </summary>
        Normal = 2,
        Slow = 4,
        Fast = 1
    }

    public enum AnimType
    {
        BigToNormal,
        SmallToNormal,
        FadeOutMovingUp
    }

    /// <summary>
    /// The speed factor for scale.
    /// </summary>
    private const float speedFactorForScale = 4;

    /// <summary>
    /// The speed factor for fade.
    /// </summary>
    private const float speedFactorForFade = 2;

    /// <summary>
    /// The rt.
    /// </summary>
    private RectTransform rt;

    /// <summary>
    /// The big scale.
    /// </summary>
    private float bigScale = 3;

    /// <summary>
    /// The small scale.
    /// </summary>
    private float smallScale = 0.5f;

    /// <summary>
    /// Whether this instnace is just initialized
    /// </summary>
    private bool isFirst = true;

    /// <summary>
    /// Whether a re-enabled instance waits for LateUpdate to animate, so the code that enabled it
    /// (a pool's caller) places and sets it up first.
    /// </summary>
    private bool isEnterPending;

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        if(!isFirst) { isEnterPending = true; }
    }

    void LateUpdate()
    {
        if(isEnterPending) { isEnterPending = false; this.AnimEnter(); }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Works without a CanvasGroup; fades are then skipped and only movement or scale runs.
        if(CG == null) { this.CG = this.GetComponent<CanvasGroup>(); }
        this.rt = (RectTransform)this.transform;
        this.AnimEnter();
        isFirst = false;
    }

    /// <summary>
    /// Anims the enter.
	/// This function is the event point for our animations
    /// </summary>
    void AnimEnter()
    {
        // Hidden at once so the element is not seen at full opacity during the delay.
        if(CG != null) { this.CG.alpha = 0; }
        if(animDelay != 0)
        {
            // A dummy 0 to 1 tween used only as an unscaled timer for the delay.
            LeanTween.value(this.gameObject, 0, 1, animDelay).setOnComplete(()=>{ ExecuteAnim(); }).setIgnoreTimeScale(true);
        }
        else
        {
            ExecuteAnim();
        }
    }

    /// <summary>
    /// Executes the anim.
    /// </summary>
    private void ExecuteAnim()
    {
        switch(animType)
        {
            case AnimType.BigToNormal:
                LeanTween.value(this.gameObject, (float val) => { rt.localScale = new Vector3(val, val, val); }, 
                    bigScale, 1, ((int)animSpeed) / speedFactorForScale).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInCubic).setOnComplete(()=>
                        {
                            if(enterAnimComplete != null) { enterAnimComplete(this.gameObject); }
                            // Returned to the pool only after the completion event, so listeners
                            // still get a live object.
                            if(isAutoReturnToPoolAfterAnim) VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(this.gameObject);
                        });
                if(CG != null)
                {
                    CG.alpha = 0;
                    LeanTween.value(this.gameObject, (float val) => { CG.alpha = val; }, 0, 1, ((int)animSpeed) / speedFactorForScale).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInCubic);
                }
            break;
            case AnimType.SmallToNormal:
                LeanTween.value(this.gameObject, (float val) => { rt.localScale = new Vector3(val, val, val); }, 
                    smallScale, 1, ((int)animSpeed) / speedFactorForScale).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInCubic).setOnComplete(()=>
                        {
                            if(enterAnimComplete != null) { enterAnimComplete(this.gameObject); }
                            if(isAutoReturnToPoolAfterAnim) VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(this.gameObject);
                        });
               
                if(CG != null)
                {
                    CG.alpha = 0;
                    LeanTween.value(this.gameObject, (float val) => { CG.alpha = val; }, CG.alpha, 1, ((int)animSpeed) / speedFactorForScale).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInCubic);
                }

            break;
            case AnimType.FadeOutMovingUp:
                Vector3 pos = rt.localPosition;
                // The start position is read when the animation runs; rising 100 units is relative
                // to wherever the element sits.
                LeanTween.value(this.gameObject, (float val) => { rt.localPosition = new Vector3(pos.x, val, pos.z);}, 
                    pos.y, pos.y + 100, ((int)animSpeed) / speedFactorForFade).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutSine).setOnComplete(()=>
                        {
                            if(enterAnimComplete != null) { enterAnimComplete(this.gameObject); }
                            if(isAutoReturnToPoolAfterAnim) VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(this.gameObject);
                        });
                if(CG != null)
                {
                    CG.alpha = 1;
                    LeanTween.value(this.gameObject, (float val) => { CG.alpha = val; }, CG.alpha, 0, ((int)animSpeed) / speedFactorForFade).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutSine);
                }
            break;
        }
    }
}
