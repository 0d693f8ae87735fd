using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// This script provides you with the monobehaviours that exist onto a gameobject
/// without the need for the that script. This will limit the necessity for having
/// script references on each gameobject that is placed on the scene if this script
/// is attached to the parent gameobject (usually a canvas).
/// </summary>
public class VELTEREL_ScriptCacher : MonoBehaviour {

    private Dictionary<Type, List<MonoBehaviour>> MonoBehaviours;
    private Component[] monoArray;

    /// <summary>
    /// Builds the type lookup once, so monobehaviours added to children after Awake are not found.
    /// </summary>
    private void Awake() {
        MonoBehaviours = new Dictionary<Type, List<MonoBehaviour>>();
        monoArray = GetComponentsInChildren(typeof(MonoBehaviour));

        for (int i = 0; i < monoArray.Length; i++) {
            // Keys by the exact runtime type, so a request for a base class or interface finds
            // nothing.
            if (!MonoBehaviours.ContainsKey(monoArray[i].GetType()))
                MonoBehaviours.Add(monoArray[i].GetType(), new List<MonoBehaviour>());
            MonoBehaviours[monoArray[i].GetType()].Add((MonoBehaviour)monoArray[i]);
        }
    }

    public VELTEREL_ScriptCacher getObjectData(GameObject ofObject) {
       
        return this;
    }

    public MonoBehaviour GetMonoOfType<T>() {
        if (MonoBehaviours.ContainsKey(typeof(T))) {
            // Returns the first component found in hierarchy order; GetComponentsInChildren
            // includes this object itself.
            return MonoBehaviours[typeof(T)][0];
        }
        return null;
    }

    public List<MonoBehaviour> GetMonosOfType<T>() {
        if (MonoBehaviours.ContainsKey(typeof(T))) {
            // Returns the cached list itself, so callers that modify it change the cache.
            return MonoBehaviours[typeof(T)];
        }
        return null;
    }

}
