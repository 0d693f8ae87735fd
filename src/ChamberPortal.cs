/*
 * Shows one level's portal on the chamber select map. It plays a particle indicator for the
 * level's status, colours or stops a connector toward the next level, and shows a highlighter when
 * the select menu reports this portal as selected. Initialize has to be given the level maps
 * before any status can be shown, and it records static references to the last portal set up and
 * the latest unlocked, unfinished one.
 */
using UnityEngine;
using VELTEREL_DR;

public class ChamberPortal : MonoBehaviour 
{
	public ParticleSystem OpenIndicator, ClosedIndicator, CompletedIndicator,BonusAvailableIndicator;
	public ParticleSystem Connector;
	public TextMesh ChamberNumberText;
	public GameObject Highlighter;

	private LevelMap _lmap, _nextlmap;
	public LevelMap Lmap{
		get {
			return _lmap;
		}
	}
	public LevelMap NextLmap{
		get {
			return _nextlmap;
		}
	}

	/// <summary>
	/// Set by each portal whose level is unlocked but not yet complete, so after loading it holds
	/// the last such portal in load order.
	/// </summary>
	public static GameObject LatestAvailablePortal;
	/// <summary>
	/// Overwritten by every Initialize, so it ends up as the last portal set up.
	/// </summary>
	public static GameObject LastPortal;
	private Color32 enabledCol = new Color32(25, 126, 0, 255);
	private Color32 disabledCol = new Color32(84, 84, 84, 255);

	void OnEnable ()
	{
		UIChamberSelectMenu.portalSelected += UIChamberSelectMenu_portalSelected;
	}

	void OnDisable ()
	{
		UIChamberSelectMenu.portalSelected -= UIChamberSelectMenu_portalSelected;
	}

	/// <summary>
	/// Every portal hears each selection, so all but the chosen one switch their highlighter off.
	/// </summary>
	void UIChamberSelectMenu_portalSelected (GameObject obj)
	{
		if (obj == this.gameObject) {
			Highlighter.SetActive (true);
		} else {
			Highlighter.SetActive (false);
		}
	}

	public void Initialize (LevelMap levelMap, LevelMap nextLevelMap)
	{
		_lmap = levelMap;
		_nextlmap = nextLevelMap;
		ProcessIndicators ();
		ProcessConnector ();
		ChamberNumberText.text = _lmap._levelName;
		LastPortal = gameObject;
	}

	/// <summary>
	/// All four are stopped first, then exactly one plays. A complete level shows bonus-available
	/// only when its bonus is not done and the level is not "tutorial", and shows completed
	/// otherwise. An incomplete level shows open if its prerequisite is complete, and closed if
	/// not.
	/// </summary>
	private void ProcessIndicators ()
	{
        DisableIndicators();
        bool isComplete = GameDataManager.Instance.GetCompletionStatusOfLevel(_lmap._levelID);
        bool isBonusComplete = GameDataManager.Instance.GetBonusCompletionStatusOfLevel(_lmap._levelID);
        if (isComplete)
        {
            if (!isBonusComplete)
            {
                if (!_lmap._levelID.Equals("tutorial"))
                {
                    BonusAvailableIndicator.Play();
                }
                else {
                    CompletedIndicator.Play();
                }
            }
            else {
                CompletedIndicator.Play();
            }
        }
        else {
			bool isPreReqComplete = GameDataManager.Instance.GetCompletionStatusOfLevel (_lmap._unlockReqLevelID);
            if (isPreReqComplete)
            {
                OpenIndicator.Play();
				LatestAvailablePortal = gameObject;
            }
            else {
                ClosedIndicator.Play();
            }
        }
	}

	/// <summary>
	/// The connector takes the enabled colour when the next level's unlock prerequisite is
	/// complete. The final portal has no next level, so its connector is stopped.
	/// </summary>
	private void ProcessConnector ()
	{
		Connector.Play ();
		if (_nextlmap != null) {
			if (GameDataManager.Instance.GetCompletionStatusOfLevel (_nextlmap._unlockReqLevelID)) {
				Connector.startColor = enabledCol;
			} else {
				Connector.startColor = disabledCol;
			}
		} else {
			Connector.Stop ();
		}
	}

	private void DisableIndicators ()
	{
		OpenIndicator.Stop ();
		ClosedIndicator.Stop ();
		CompletedIndicator.Stop ();
		BonusAvailableIndicator.Stop ();
	}
	
}
