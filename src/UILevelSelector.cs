/*
 * One level card in the carousel. Each frame it shrinks with its horizontal distance from screen
 * center, its button is enabled only when the scroller settles on this card, and clicking loads a
 * level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelSelector : MonoBehaviour
{
	public string LevelID;
	public GameObject LockObject;
	public Text LevelNameText;


	[SerializeField]
	private Vector2 midPoint;

	private RectTransform RT;

	private Vector2 pos;

	private float origWidth;

	private float origHeight;
	private float dist;

	private float scale;

	private float tempDist;

	private float scaleLimit = 0.3f;
	private float scaleUnit = 400f;

	private Button button;

	public bool isLocked;

	void Awake ()
	{
		RT = (RectTransform)transform;
		// Screen center is computed once in Awake using integer division.
		midPoint = new Vector2 (Screen.width / 2, Screen.height / 2);
		button = gameObject.GetComponent<Button> ();
	}

	void OnEnable ()
	{
		UILevelSelectScroller.slotsDragStarted += HandleslotsDragStarted;
		UILevelSelectScroller.slotLockedTo += HandleslotLockedTo;
	}

	void OnDisable ()
	{
		UILevelSelectScroller.slotsDragStarted -= HandleslotsDragStarted;
		UILevelSelectScroller.slotLockedTo -= HandleslotLockedTo;
	}

	void HandleslotLockedTo (GameObject slot)
	{
		if (slot == gameObject) {
			button.interactable = true;
		}
	}

	void HandleslotsDragStarted ()
	{
		button.interactable = false;
	}

	public void Initialize (string levelID)
	{
		LevelID = levelID;
		LevelNameText.text = levelID;
		LockObject.SetActive (false);
	}

	public void Initialize (string name, GameLevels levelToLoad)
	{
		LevelNameText.text = name;
		ApplyLevelLoadParams (levelToLoad);
	}

	void ApplyLevelLoadParams (GameLevels levelToLoad)
	{
		isLocked = false;
		LockObject.SetActive (false);
		// Listeners are cleared first so a reused pooled card does not stack click handlers.
		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (() => {
			LoadLevel (levelToLoad);
		});
	}

	void Update ()
	{
		// Scale works out to 1 - min(|dx| / 1.7, 400) / 400, capped at a 0.3 shrink: 102 px off
		// center gives 60/400 = 0.15 and scale 0.85, and from 204 px outward the scale stays at
		// 0.7.
		pos = RectTransformUtility.WorldToScreenPoint (null, RT.position);
		dist = pos.x - midPoint.x;
		tempDist = Mathf.Abs (dist / 1.7f);
		if (tempDist > scaleUnit) {
			tempDist = scaleUnit;
		}
		scale = (tempDist) / scaleUnit;
		if (scale > scaleLimit) {
			scale = scaleLimit;
		}
		RT.localScale = new Vector3 (1 - scale, 1 - scale, 1 - scale);
	}


	void LoadLevel (GameLevels level)
	{
		VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel (level, true);

	}

	public void LoadLevel ()
	{
		// Locked cards ignore the click. Otherwise the level map for LevelID becomes the current
		// level data before MainLevel loads.
		if (!isLocked) {
			CurrentGame.currentLevelData = VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.GetLevelMapForLevelID (LevelID);
			VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel (GameLevels.MainLevel, true);
		}
	}
}
