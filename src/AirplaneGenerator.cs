/*
 * Spawns one airplane when the local player's rigidbody enters this sphere trigger. The plane is a
 * random colour taken from the pool, placed 400 units ahead in z at a random height between
 * minYVal and maxYVal. The collider turns off on that hit and turns back on only in OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirplaneGenerator : MonoBehaviour {
    public float minYVal = 30f;
    public float maxYVal = 200f;
    SphereCollider sc;
    private List<string> planeNames =  new List<string>(){
        {"Airplane_Red"},
        {"Airplane_Blue"},
        {"Airplane_Green"},
        {"Airplane_Yellow"}
    };

    void Awake()
    {
        sc = GetComponent<SphereCollider>();
    }

    void OnEnable()
    {
        sc.enabled = true;
    }

	void GenerateAirplane () 
    {
        // The int overload of Random.Range excludes its upper bound, so the index is 0 to 3.
        var go = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.EnvBlock, planeNames[Random.Range(0, planeNames.Count)]);
        var script = go.GetComponent<Airplane>();
        script.Initialize();
        var pos = transform.position;
        pos.y = Random.Range(minYVal, maxYVal);
        pos.z += 400;
        go.transform.position = pos;
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.attachedRigidbody != null && col.attachedRigidbody.gameObject.Equals(VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer))
        {
            sc.enabled = false;
            GenerateAirplane();
        }
    }
}
