/*
 * Pauses the game and shows a pooled tutorial panel the first time the local player enters, until
 * ResetToDefaults re-arms it.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour, IResetToDefaults {

	public TutorialTriggerType tutorialType;

	bool isEntered;
	void OnTriggerEnter(Collider col){
		if(col.attachedRigidbody != null){
			if(col.attachedRigidbody.gameObject.Equals(VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer)){
				if(!isEntered){
					isEntered = true;
					// The accelerate tutorial is skipped for controller play, but the trigger
					// still counts as entered and will not fire again before a reset.
					if(tutorialType == TutorialTriggerType.Accelerate && VELTEREL_DR_Singleton<GameManager>.Instance.ControlType == GameControlType.Controller){
						return;
					}
					VELTEREL_DR_Singleton<GameManager>.Instance.PauseGameWithoutMenu();
					ShowTutorial();
					
				}
			}
		}
	}

	void ShowTutorial(){
		switch(tutorialType){
			case TutorialTriggerType.Accelerate:
				VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_TutorialAccelerate");
				// Stores a flag in PlayerPrefs recording that the accelerate tutorial was shown.
				PlayerPrefs.SetInt("TutorialAccelerate", 1);
				break;
			case TutorialTriggerType.WindZone:
				VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_TutorialWindZone");
				break;
			case TutorialTriggerType.BirdDodge:
				VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_TutorialBirdDodge");
				break;
		}
	}
	public void ResetToDefaults ()
	{
		isEntered = false;
	}
}
