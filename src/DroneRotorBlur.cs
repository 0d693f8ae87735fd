/*
 * Each frame, turns the sibling DroneRotor's rpm into a blur amount and writes it to the
 * material's _Blend property. The blend field is static, so every instance of this component
 * writes to and reads the same value.
 */
using UnityEngine;

public class DroneRotorBlur : MonoBehaviour 
{		
	public static float blend;
	public static bool active = true;

	[W_HeaderAttribute("Rotor Blur High Speed", "", 16)]
	public string space1 = string.Empty;

	[W_ToolTip("Fade to blur multipler speed\nHow fast blend from normal to blurred texture")]
	public float BlurSpeed = 1f;
	[W_ToolTip("Blur quantity and texture stretch multiplier")]
	public float BlurMolt = 1f;

	public Material IDMat;
	DroneRotor dr;
	
	void Awake() 
	{
		dr = GetComponent<DroneRotor>();
		if(IDMat == null)
		{
			IDMat = GetComponent<Renderer>().material;
		}
			
		
	}


	void Update () 
	{		
		if(active)
		{						
			if(dr.rpm > 40)
			{
				// Example: rpm 90 with BlurSpeed 1 gives (90 - 40) / 50 = 1, which is then clamped
				// to the range 0 to BlurMolt. When rpm lies between -40 and 40, blend keeps its
				// previous value.
				blend = ((dr.rpm - 40) / 50) * BlurSpeed;
			}
			else if(dr.rpm < -40)
			{
				blend = -((dr.rpm - 40) / 50) * BlurSpeed;
			}


			blend = Mathf.Clamp(blend, 0f, BlurMolt);
			
		}
		else
		{					
			blend = 0f;			
		}


		BlurSpeed = Mathf.Min(BlurSpeed, 5); // hack to standardize effect


		IDMat.SetFloat("_Blend", blend);
	}
}
