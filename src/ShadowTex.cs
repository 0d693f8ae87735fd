/*
 * Fakes a drone shadow: each frame it widens the quad and fades its material with the absolute
 * local height, with heights below 1 treated as 1. For example, height 3 gives scale 0.3 + 3/12 =
 * 0.55 and alpha 0.65 - 0.6 = 0.05.
 */
using UnityEngine;

public class ShadowTex : MonoBehaviour {
	
	Material mat;
	
	float minScale = 0.3f;
	float droneDistance;
	float droneScaleDist;
	
	Color c;
	
	void Awake()
    {
		mat = GetComponent<MeshRenderer>().material;
		c = mat.color;
	}
	
	void Update () {
        droneDistance = Mathf.Abs(transform.localPosition.y);
		
		if (droneDistance < 1) {
			droneDistance = 1;
		}
		
		droneScaleDist = minScale + (droneDistance / 12);

        transform.localScale = new Vector3(droneScaleDist, 1, droneScaleDist); 
		
		c.a = 0.65f - (droneDistance/5);
		
		mat.color = c;
			
	}
}
