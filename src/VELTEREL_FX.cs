using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a pooled particle effect and returns it to the pool once every child system has stopped.
/// </summary>
public class VELTEREL_FX : MonoBehaviour {

    private ParticleSystem _ps;

    void Awake()
    {
        _ps = GetComponent<ParticleSystem>();
    }

    public void Initialize()
    {
        _ps.Play(true);
        StartCoroutine(AutoResturn());
    }

    IEnumerator AutoResturn()
    {
        // A looping system never stops playing, so it would never be returned.
        // The children are checked too, as they can run longer than the root system.
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        while (System.Array.Exists(systems, p => p.isPlaying))
        {
            yield return null;
        }

        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(this.gameObject);
    }
}
