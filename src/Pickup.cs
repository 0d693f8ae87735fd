/*
 * A collectible that wobbles around its y axis and sizes itself and its glow from its type and
 * amount. On first contact with the local player it announces the pickup through onPickup, spawns
 * a pooled effect, plays a sound and returns itself to the pool. Initialize must run after each
 * fetch from the pool, since it re-arms the collected flag.
 */
using UnityEngine;
using System;

public class Pickup : MonoBehaviour {

    /// <summary>
    /// Listeners receive the type, the amount and this pickup's GameObject; PickupGenerator uses
    /// the object to drop it from its own list before the pickup goes back to the pool.
    /// </summary>
    public static event Action<PickupType, int, GameObject> onPickup;
    PickupType _pickuptype;
    int _amt;

    public ParticleSystem glowPS;
    public GameObject pickupObj;

    bool _isCollected;
    const float smallScale = 8f;
    const float largeScale = 25f;
    const float maxAngleRotate = 30f;
    public void Initialize(PickupType ptype, int amt){
        _pickuptype = ptype;
        _amt = amt;
        _isCollected = false;
        ScaleAccoridingToAmt();
        AdjustGlowBasedOnScale();
    }

    void Update(){
        // Swings between -30 and 30 degrees about the y axis, following a sine of elapsed time.
        float angleRot = Mathf.Sin(Time.time * 5) * maxAngleRotate;
        pickupObj.transform.localEulerAngles = new Vector3(0, angleRot, 0);
    }

    /// <summary>
    /// Cash under 25 and Gold under 5 get scale 8, and larger amounts get 25; Star uses 16 below 5
    /// and 37.5 otherwise.
    /// </summary>
    void ScaleAccoridingToAmt(){
        switch(_pickuptype){
            case PickupType.Cash:
                if(_amt < 25){
                    transform.localScale = new Vector3(smallScale, smallScale, smallScale);
                }else{
                    transform.localScale = new Vector3(largeScale, largeScale, largeScale);
                }
                break;
            case PickupType.Gold:
                if(_amt < 5){
                    transform.localScale = new Vector3(smallScale, smallScale, smallScale);
                }else{
                    transform.localScale = new Vector3(largeScale, largeScale, largeScale);
                }
                break;
            case PickupType.Star:
                if(_amt < 5){
                    transform.localScale = new Vector3(smallScale * 2f, smallScale * 2f, smallScale * 2f);
                }else{
                    transform.localScale = new Vector3(largeScale * 1.5f, largeScale * 1.5f, largeScale * 1.5f);
                }
                break;
        }
    }

    void AdjustGlowBasedOnScale(){
        float currScale = transform.localScale.x;
        //linear interpolation for glow speed
        //linear interpolation between (10,1.15) and (25,3);
        float glowSpeed = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(currScale, 10, 1.15f, 25, 3);
        glowPS.startSpeed = glowSpeed;

        // Size uses the same scale axis, mapping scale 10 to 7 and scale 25 to 18, so a large
        // pickup at scale 25 gets size 18 and speed 3.
        float glowSize = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(currScale, 10, 7, 25, 18);
        glowPS.startSize = glowSize;
        
    }

    void OnTriggerEnter(Collider col){
        if(col.attachedRigidbody != null){
            if(col.attachedRigidbody.gameObject == VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer){
                // The flag stops a second trigger contact from counting the pickup twice before it
                // leaves the scene, and no pickup counts once the game has ended.
                if(!_isCollected && !VELTEREL_DR_Singleton<GameManager>.Instance.isGameEnded){
                    _isCollected = true;
                    if(onPickup != null){
                        onPickup(_pickuptype, _amt, gameObject);
                    }   

                    GameObject fxPickupObj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.FX, GetFXName());
                    fxPickupObj.transform.position = transform.position;
                    fxPickupObj.GetComponent<VELTEREL_FX>().Initialize();

                    VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip("Pickup", 0.25f, false, false, LeanTweenType.linear);
                    VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject, null);
                }
            }
        }
    }

    string GetFXName(){
        if(_pickuptype == PickupType.Cash){
            return "FX_PickupCash";
        }

        //default
        return "FX_PickupGold";
    }
}
