/*
 * Drops pooled rocks under itself after the local player enters its sphere trigger, and removes
 * them when its EnvironmentBlock resets. The trigger collider is switched off on entry so it fires
 * once. ResetGenerator switches the collider back on and clears the isTriggered flag that guards
 * the delayed spawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RockGenerator : MonoBehaviour {

    public int minCount;
    public int maxCount;

    public int spawnProbability; //chance the generator would have for generating rocks

    List<GameObject> rocks = new List<GameObject>();

    float minScale = 2f;
    float maxScale = 5f;

    bool isTriggered;
    SphereCollider _triggerCol;

    void Awake (){
        EnvironmentBlock eb = VELTEREL_Utilities.GetComponentForTypeInParent<EnvironmentBlock>(gameObject);
        eb.RegisterRockGenerator(this);

        _triggerCol = GetComponent<SphereCollider>();
    }

    void OnTriggerEnter (Collider col){
        if(col.attachedRigidbody != null && col.attachedRigidbody.gameObject.Equals(VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer)){
            _triggerCol.enabled = false;
            GenerateRocks();
        }
    }

    void GenerateRocks(){
        // If the chance roll fails, no rocks spawn until the generator is reset and entered again.
        bool spawn = VELTEREL_Utilities.GetChance(spawnProbability);
        if(spawn){
            // The short tween of 0.1 to 0.2 seconds only delays the spawn; its value is not used.
            LeanTween.value(gameObject, 0, 1f, UnityEngine.Random.Range(0.1f, 0.2f)).setOnComplete(()=>{
                if(!isTriggered){
                    isTriggered = true;
                    StartCoroutine(CreateRocks());
                }
            });
        }
    }

    /// <summary>
    /// Each rock gets a uniform scale from 2 to 5 and an integer z offset from -5 to 4, with 0.5 to
    /// 1.2 seconds between rocks.
    /// </summary>
    IEnumerator CreateRocks(){
        int n = UnityEngine.Random.Range(minCount, maxCount + 1);
        for(int i = 0; i < n; i++){
            GameObject rock = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.EnvBlock, "Rock");
            float s = UnityEngine.Random.Range(minScale, maxScale);
            rock.transform.SetParent(transform);
            rock.transform.localScale = new Vector3(s, s, s);
            rocks.Add(rock);
            int zpos = UnityEngine.Random.Range(-5, 5);
            rock.transform.localPosition = new Vector3(0, 0, zpos);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.2f));
        }
    }

    public void ResetGenerator(){
        for(int i = 0; i < rocks.Count; i++){
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(rocks[i], null);
        }
        rocks.Clear();
        isTriggered = false;
        _triggerCol.enabled = true;
    }
}
