/*
 * Lays out the chamber select map by spawning one pooled portal per level ID, one per frame, 40
 * units apart along this object's local x. Each portal is given its level and the next one, or
 * null for the last. Loading counts as busy with LevelLoader from Awake until every portal exists;
 * after that endX is recorded and the select menu is opened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VELTEREL_DR;

public class ChambersLoader : MonoBehaviour 
{
	private const float gapBetweenPortals = 40f;
	private int counter;
	public static float startX, endX;

	void Awake ()
	{
		LevelLoader.RegisterLoadingObject (this.gameObject);
	}

	void Start ()
	{
		Initialize ();
	}

	public void Initialize ()
	{
		StartCoroutine (LoadChamberPortals ());
	}

	private IEnumerator LoadChamberPortals ()
	{
		counter = 0;
		// startX is a world x, while endX below is the local offset of the last portal.
		startX = transform.position.x;
		List<string> levels = EnvironmentGenerator.Instance.GetAllLevelIDS ();
		for (int i = 0; i < levels.Count; i++) {
			LevelMap lmap = EnvironmentGenerator.Instance.GetLevelMapForLevelID (levels [i]);
			LevelMap nextlmap = null;
			if (i < (levels.Count - 1)) {
				nextlmap = EnvironmentGenerator.Instance.GetLevelMapForLevelID (levels [i + 1]);
			}
			GameObject portal = ObjectPool.Instance.GetItemFromPool (Tags.GameTags.EnvBlock, "ChamberPortal");
			ChamberPortal cp = portal.GetComponent<ChamberPortal> ();
			cp.Initialize (lmap, nextlmap);
			portal.transform.SetParent (transform);
			portal.transform.localPosition = new Vector3 (i * gapBetweenPortals, 0f, 0f);
			counter++;
			yield return null;
		}
		LevelLoader.UnregisterLoadingObject (this.gameObject);
		// For 5 levels this gives 4 × 40 = 160; with none it gives −40.
		endX = (counter - 1) * gapBetweenPortals;
		ObjectPool.Instance.GetItemFromPool (Tags.GameTags.UI, "UI_ChamberSelectMenu").GetComponent<UIChamberSelectMenu> ().Initialize ();
	}
}
