/*
 * Builds the multiplayer class picker. It takes one pooled selector per drone class, passes it
 * that class's cash reward from GameManager, and parents it under Container. A static isOpen flag
 * stays true from Initialize until ResetToDefaults returns the selectors.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMPClassSelectMenu : MonoBehaviour, IResetToDefaults
{
	public GameObject Container;
	private List<GameObject> classObjs = new List<GameObject> ();
	public static bool isOpen;

	public void Initialize ()
	{
		LoadClasses ();
		isOpen = true;
	}

	void LoadClasses ()
	{
		List<DroneData.DroneClass> allClasses = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetAllDroneClasses ();
		for (int i = 0; i < allClasses.Count; i++) {
			GameObject go = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (Tags.GameTags.UI, "UI_MPClassSelector");
			// The cash value passed here is the class's reward; the selector derives its entry fee
			// from it.
			go.GetComponent<UIMPClassSelector> ().Initialize (VELTEREL_DR_Singleton<GameManager>.Instance.RTM_DroneClassRewardsDict [allClasses [i]].cash, allClasses [i]);
			go.transform.SetParent (Container.transform);
			// Scale is reset after reparenting so pooled items keep unit size.
			go.transform.localScale = Vector3.one;
			classObjs.Add (go);
		}
	}

	#region IResetToDefaults implementation

	public void ResetToDefaults ()
	{
		for (int i = 0; i < classObjs.Count; i++) {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (classObjs [i], null);
		}
		isOpen = false;
		// Cleared after returning each selector so reopening does not duplicate entries.
		classObjs.Clear ();
	}

	#endregion
}
