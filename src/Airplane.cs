/*
 * Flies a pooled airplane straight ahead along its own forward axis at 800 units per second, never
 * below a height of 30, and hands it back to the object pool five seconds after Initialize.
 * Initialize must run on each reuse: it restores the saved rotation, tweens the scale up from zero
 * over one second, and plays the headlight particles only at night. The z gap to the local player
 * is recorded each frame, so an origin reset can put the plane back at the same distance.
 */
using UnityEngine;
using System.Collections;

public class Airplane : MonoBehaviour,IResetToDefaults {
    public ParticleSystem HeadLightPS;
    private float speed = 800f;
    private Vector3 defScale;
    private Quaternion defRot;
    private float offsetFromPlayer;
	
	// Use this for initialization
	void Awake () {
        defScale = transform.localScale;
        defRot = transform.localRotation;
	}

    void OnEnable()
    {
        EnvironmentGenerator.onOriginReset += EnvironmentGenerator_onOriginReset;
    }
    void OnDisable()
    {
        EnvironmentGenerator.onOriginReset -= EnvironmentGenerator_onOriginReset;
    }

    void EnvironmentGenerator_onOriginReset()
    {
        HandleResetOrigin();
    }

    public void Initialize()
    {
        transform.localScale = Vector3.zero;
        transform.localRotation = defRot;
        LeanTween.scale(gameObject, defScale, 1);
        if (VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance._currentWeatherType == WeatherType.Night)
        {
            HeadLightPS.Play(true);
        }
        else
        {
            HeadLightPS.Stop(true);
        }
        StartCoroutine(AutoDie());

    }

	// Update is called once per frame
	void Update () {
        transform.Translate(Vector3.forward * speed*Time.deltaTime,Space.Self);
        // Height floor: a plane at y 25 is moved back to y 30, keeping its x and z.
        if (transform.position.y < 30f)
        {
            transform.position = new Vector3(transform.position.x, 30f, transform.position.z);
        }
        offsetFromPlayer = transform.position.z - VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer.transform.position.z;
    }

    void HandleResetOrigin()
    {
        Vector3 pos = transform.position;
        // Uses the gap stored by the last Update, so the plane keeps its place relative to the
        // player after the player is moved.
        pos.z = VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer.transform.position.z + offsetFromPlayer;
        transform.position = pos;
    }

    IEnumerator AutoDie()
    {
        yield return new WaitForSeconds(5);
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(this.gameObject);
    }

    public void ResetToDefaults()
    {
    }
}
