/*
 * Applies a fixed X bend and a starting Y bend to the curved-world controller on Start. It then
 * loops forever, waiting a random 15 to 39 seconds (the integer overload excludes 40) before
 * easing the Y bend to its negated value over shiftTime seconds. The horizon therefore flips
 * between 0.1 and -0.1.
 */
using System.Collections;
using UnityEngine;
using VacuumShaders.CurvedWorld;

/*
	To have some kind of sinusoidal motion to the Curved world horizon
*/
public class CurvedWorldSetting : MonoBehaviour {

	private const float xAxisBend = -0.125f;
	private const float yAxisInitBend = 0.1f;

	private const float shiftTime = 10;

	public CurvedWorld_Controller cwController;

	void Start () {
		InitCurvedWorldSettings();
		StartCoroutine(RandomYBendChange());
	}
	
	void InitCurvedWorldSettings()
	{
		cwController._V_CW_Bend_X = xAxisBend;
		cwController._V_CW_Bend_Y = yAxisInitBend;
	}


	IEnumerator RandomYBendChange()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(15, 40));			

			LeanTween.value(gameObject, (float val) =>
			{
				cwController._V_CW_Bend_Y = val;
			}, cwController._V_CW_Bend_Y, -1 * cwController._V_CW_Bend_Y, shiftTime).setEase(LeanTweenType.easeInOutSine);

			// Waits for the tween to finish so the next flip starts from the finished value, not a
			// mid-tween one.
			yield return new WaitForSeconds(shiftTime);
		}
	}
}
