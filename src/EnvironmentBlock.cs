/*
 * Represents one pooled track segment. It measures its own size from a mesh, starts its pickup
 * generators when initialized, and each frame compares its z position with the local player's so
 * it can send itself back to the object pool once it is far enough behind. Child PickupGenerator
 * and RockGenerator components register themselves here. ResetToDefaults returns the block's
 * attached checkpoint and weather trigger objects, resets those generators and hands the block
 * back to EnvironmentGenerator.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnvironmentBlock : MonoBehaviour, IResetToDefaults{
    public static Dictionary<string, float> EnvBlocksZSizes = new Dictionary<string, float>();

    /// <summary>
    /// Raised from ResetToDefaults with this block's GameObject, before any of its attached objects
    /// are returned.
    /// </summary>
    public static event Action<GameObject> envBlockReturned;
    public GameObject BoundsGO;
    MeshFilter mf;
    bool isInit = false;
    public Vector3 _size;
    public Vector3 Size{
        get{
            return _size;
        }
        set{
            _size = value;
        }
    }
    
    Vector3 _sizeLocal;
    public Vector3 SizeLocal{
        get{
            return _sizeLocal;
        }
    }

    float _zOffsetFromPlayer;
    public float ZOffset{
        get{
            return _zOffsetFromPlayer;
        }
    }

    GameObject _checkPointObj;
    public GameObject CheckPointObj{
        get{
            return _checkPointObj;
        }
        set{
            _checkPointObj = value;
        }
    }

    GameObject _weatherChangeTriggerObj;
    public GameObject WeatherChangeTriggerObj{
        get{
            return _weatherChangeTriggerObj;
        }
        set{
            _weatherChangeTriggerObj = value;
        }
    }

    List<PickupGenerator> pugs = new List<PickupGenerator>();
    List<RockGenerator> rogs = new List<RockGenerator>();

    #region Initialize

    void Awake(){
        LoadSizeAndScale();
    }

    /// <summary>
    /// Reads the bounds from BoundsGO's mesh when BoundsGO is set, otherwise from this object's own
    /// MeshFilter. SizeLocal keeps the raw mesh bounds, and Size multiplies each axis by the
    /// matching local scale. For example, bounds z of 100 with a scale z of 2 gives a Size.z of
    /// 200.
    /// </summary>
    public void LoadSizeAndScale(){
        Vector3 localScale = Vector3.one;
        if(BoundsGO != null){
            mf = BoundsGO.GetComponent<MeshFilter> ();
            localScale = BoundsGO.transform.localScale;
        }
        else{
            mf = GetComponent<MeshFilter> ();
            localScale = transform.localScale;
        }
        
        _size = mf.sharedMesh.bounds.size;
        _sizeLocal = new Vector3(_size.x, _size.y, _size.z);
        _size = new Vector3(_size.x * localScale.x, _size.y * localScale.y, _size.z * localScale.z);
    }

    /// <summary>
    /// Turns on the behind-player check in Update and spawns pickups from every generator
    /// registered so far; if none are registered, nothing spawns.
    /// </summary>
    public void Initialize(){
        isInit = true;
        InitPickupGens();	
    }

    #endregion

    #region Checking If Behind Player

    void Update(){
        if(isInit){
            _zOffsetFromPlayer = transform.position.z - VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer.transform.position.z;
            if(_zOffsetFromPlayer < 0){
                // Despawns once the block is more than half its scaled length plus 300 behind the
                // player. For example, with Size.z 200, a block at z 0 and the player at z 450
                // give an offset of -450, which is past the 400 limit.
                if(Mathf.Abs(_zOffsetFromPlayer) > Size.z / 2 + 300f){
                    // Cleared before returning so the block is not returned again on later frames.
                    isInit = false;
                    VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject, null); 
                }
            }
        }
    }

    #endregion

    #region Pickup
    void InitPickupGens(){
        for(int i = 0; i < pugs.Count; i++){
            pugs[i].GeneratePickups();
        }
    }

    public void RegisterPickupGenerator(PickupGenerator pug){
        if(!pugs.Contains(pug)){
            pugs.Add(pug);
        }
    }
    #endregion

    #region Rock
    public void RegisterRockGenerator(RockGenerator rog){
        if(!rogs.Contains(rog)){
            rogs.Add(rog);
        }
    }
    #endregion

    #region  Reset To Default
    public void ResetToDefaults(){
        isInit = false;
        if(envBlockReturned != null){
            envBlockReturned(gameObject);
        }
        
        _zOffsetFromPlayer = 0;
        if(_checkPointObj != null){
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(_checkPointObj, null);
            _checkPointObj = null;
        }

        if(_weatherChangeTriggerObj != null){
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(_weatherChangeTriggerObj, null);
            _weatherChangeTriggerObj = null;
        }

        for(int i = 0; i < pugs.Count; i++){
            pugs[i].ReturnPickupsToPool();
        }

        for(int i = 0; i < rogs.Count; i++){
            rogs[i].ResetGenerator();
        }
        
        VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.ReturnEnvBlock(gameObject);
    }
    #endregion
}
