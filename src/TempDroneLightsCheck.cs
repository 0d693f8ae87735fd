/*
 * Context-menu tool that sets lightsMaterial as the sharedMaterial of every particle system
 * renderer found under the DroneObj/DroneLights child path. Assigning sharedMaterial changes the
 * renderer's shared material reference without creating a per-renderer copy.
 */
using UnityEngine;

public class TempDroneLightsCheck : MonoBehaviour {
    public Material lightsMaterial;

    [ContextMenu("GetLights")]
    public void GetLightsObjs()
    {
        Transform t = gameObject.transform.FindChild("DroneObj").FindChild("DroneLights");
        if (t != null)
        {
            ParticleSystem[] ps_arr = t.GetComponentsInChildren<ParticleSystem>();
            if (ps_arr != null)
            {
                for (int i = 0; i < ps_arr.Length; i++)
                {
                    var r = ps_arr[i].GetComponent<Renderer>();
                    r.sharedMaterial = lightsMaterial;
                }
            }
        }
    }
}
