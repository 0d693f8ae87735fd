/*
 * Raises the static nearMissToObject event a quarter second after the local player's rigidbody
 * enters this trigger. The collider disables itself on that hit and is armed again only in
 * OnEnable.
 */
using UnityEngine;
using System.Collections;
using System;

public class NearMissObjectTrigger : MonoBehaviour {
    public static event Action nearMissToObject;

    private Collider _col;
    private void Awake()
    {
        _col = GetComponent<Collider>();
    }

    void OnEnable()
    {
        _col.enabled = true;
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.attachedRigidbody != null && col.attachedRigidbody.gameObject.Equals(VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer))
        {
            _col.enabled = false;
            StartCoroutine(SendEvent());
        }
    }

    IEnumerator SendEvent()
    {
        yield return new WaitForSeconds(.25f);
        if (nearMissToObject != null)
        {
            nearMissToObject();
        }
    }
}
