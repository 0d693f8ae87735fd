using UnityEngine;

/// <summary>
/// The tutorial's control-scheme choice (pooled as UI_TutorialControlSelect): its
/// UIControlTypeSelector and UIPlayerHandTypeSelector toggles save the choice. Like the objective
/// popup of other levels, it holds the game paused until it is closed.
/// </summary>
public class UITutorialControlSelector : MonoBehaviour
{
	public void Initialize()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.PauseGameWithoutMenu();
	}

	public void Close()
	{
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject, () =>
		{
			VELTEREL_DR_Singleton<GameManager>.Instance.ResumeGame();
		});
	}
}
