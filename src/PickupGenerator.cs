/*
 * Spawns a row of pickups under itself when its parent EnvironmentBlock initializes, and returns
 * them when the block resets. The current level's game type decides whether spawning depends on
 * spawnProbability and whether the generator switches to stars. Because StarCollectRun overwrites
 * the type, amount and probability, Awake saves the inspector values and ReturnPickupsToPool
 * restores them. Pickups the player collects are removed from the list through the Pickup.onPickup
 * event, so they are not returned twice.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

public class PickupGenerator : MonoBehaviour {

    public PickupType pickupType;

    public int minCount;
    public int maxCount;
    public PickupAmount pickupAmt;
    public int spawnProbability; //from 0 to 100

    List<GameObject> pickupList;
    Dictionary<PickupAmount, int> pickupAmtValues;

    const float distanceBetweenPickups = 45f;
    int defSpawnProbability;
    PickupType defPickupType;
    PickupAmount defAmt;
    /// <summary>
    /// Maps each amount setting to the value handed to Pickup.Initialize, which also decides the
    /// pickup's scale.
    /// </summary>
    public PickupGenerator(){
        pickupList = new List<GameObject>();

        pickupAmtValues = new Dictionary<PickupAmount, int>();

        pickupAmtValues.Add(PickupAmount.CashSmall, 2);
        pickupAmtValues.Add(PickupAmount.CashBig, 25);
        pickupAmtValues.Add(PickupAmount.GoldSmall, 1);
        pickupAmtValues.Add(PickupAmount.GoldBig, 5);
    }

    void Awake(){
        defSpawnProbability = spawnProbability;
        defPickupType = pickupType;
        defAmt = pickupAmt;

        // Local rotation is zeroed so the local z offsets used in CreatePickups line up with the
        // parent's orientation.
        transform.localEulerAngles = Vector3.zero;

        EnvironmentBlock eb = VELTEREL_Utilities.GetComponentForTypeInParent<EnvironmentBlock>(gameObject);
        eb.RegisterPickupGenerator(this);
    }

    void OnEnable(){
        Pickup.onPickup += Pickup_onPickup;
    }

    void OnDisable() {
        Pickup.onPickup -= Pickup_onPickup;
    }

    /// <summary>
    /// Every generator hears every pickup, and only the one whose list holds the object removes it.
    /// </summary>
    void Pickup_onPickup (PickupType arg1, int arg2, GameObject pickupObj)
    {
        if(pickupList.Contains(pickupObj)){
            pickupList.Remove(pickupObj);
        }
    }

    public void GeneratePickups(){
        if(CurrentGame.currentLevelData._gameType == GameType.Highscore){
            bool spawn = VELTEREL_Utilities.GetChance(spawnProbability);
            if(spawn){
                // The int overload of Range excludes its upper bound, so adding 1 makes maxCount
                // reachable; for example, 3 and 5 give 3, 4 or 5 pickups.
                int amt = UnityEngine.Random.Range(minCount, maxCount + 1);
                StartCoroutine(CreatePickups(amt));
            }
        }else if(CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish){
            int amt = UnityEngine.Random.Range(minCount, maxCount + 1);
            StartCoroutine(CreatePickups(amt));
        }else if(CurrentGame.currentLevelData._gameType == GameType.StarCollectRun){
            spawnProbability = 100;
            pickupType = PickupType.Star;
            // Cash amounts are mapped to the gold values 1 or 5, which Pickup scales as a small or
            // a large star.
            if(pickupAmt == PickupAmount.CashBig){
                pickupAmt = PickupAmount.GoldBig;
            }else if(pickupAmt == PickupAmount.CashSmall){
                pickupAmt = PickupAmount.GoldSmall;
            }
            bool spawn = VELTEREL_Utilities.GetChance(spawnProbability);
            if(spawn){
                int amt = UnityEngine.Random.Range(minCount, maxCount + 1);
                StartCoroutine(CreatePickups(amt));
            }
        }
    }

    /// <summary>
    /// Places pickups alternately behind and ahead of the center, one per frame: i = 0, 1, 2 and 3
    /// give z = 0, -45, 45 and -90.
    /// </summary>
    IEnumerator CreatePickups(int n){
        int dir = 1;
        for(int i = 0; i < n; i++){
            GameObject pup = GetPickupObjFor(pickupType);
            Pickup pupscript = pup.GetComponent<Pickup>();
            pupscript.Initialize(pickupType, pickupAmtValues[pickupAmt]);
            int c = (i + 1) / 2;
            float zPos = dir * c * distanceBetweenPickups;
            pup.transform.SetParent(transform);
            pup.transform.localPosition = new Vector3(0, 0, zPos);
            pickupList.Add(pup);
            dir = dir * -1;
            yield return null;
        }
    }

    GameObject GetPickupObjFor(PickupType type){
        GameObject pickup = null;
        switch(type){
            case PickupType.Cash:
                pickup = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.Pickup, "CashPickup");
                break;
            case PickupType.Gold:
                pickup = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.Pickup, "GoldPickup");
                break;
            case PickupType.Star:
                pickup = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.Pickup, "StarPickup");
                break;
        }
        return pickup;
    }

    /// <summary>
    /// Restores the saved inspector values before returning every pickup still in the list.
    /// </summary>
    public void ReturnPickupsToPool(){
        spawnProbability = defSpawnProbability;
        pickupType = defPickupType;
        pickupAmt = defAmt;

        for(int i = pickupList.Count - 1; i >= 0; i--){
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(pickupList[i], null);
        }
        pickupList.Clear();
    }
}
