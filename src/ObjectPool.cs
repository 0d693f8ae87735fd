using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AssetDetails
{
	public PoolItem pi;
	public string Name;
	public string Tag;
}

/// <summary>
/// Plain holder; currCount is left at 0 by both constructors.
/// </summary>
public class ItemPoolCount
{
	public int minCount;
	public int maxCount;
	public int currCount;

	public ItemPoolCount()
	{
	
	}
	
	public ItemPoolCount(int min, int max)
	{
		minCount = min;
		maxCount = max;
	}
}

/// <summary>
/// Copies of the prefabs in poolAssets, fetched by tag and name. Each prefab's PoolItem gives the
/// range of idle copies kept: minCount are built at Init, more are made whenever all are out, and
/// a returned copy beyond max(minCount, maxCount) idle ones is destroyed, as is a single-use copy.
/// </summary>
public class ObjectPool : VELTEREL_DR_Singleton<ObjectPool>, IInitCallBack
{
	public List<AssetDetails> poolAssets = new List<AssetDetails>();

	Dictionary<string, AssetDetails> assetsByKey = new Dictionary<string, AssetDetails>();
	Dictionary<string, ItemPoolCount> itemCounts = new Dictionary<string, ItemPoolCount>();
	Dictionary<string, List<GameObject>> freeItems = new Dictionary<string, List<GameObject>>();
	// Copies handed out, with the key of the prefab each was made from.
	Dictionary<GameObject, string> outItems = new Dictionary<GameObject, string>();
	bool isBuilt;

	public void Init(Action callBack)
	{
		BuildPools();
		UISplashScreen.UnRegisterSingleton(gameObject);
		callBack();
	}

	void BuildPools()
	{
		isBuilt = true;
		foreach (AssetDetails ad in poolAssets)
		{
			if (ad.pi == null) continue;
			string key = ad.Tag + "/" + ad.Name;
			assetsByKey[key] = ad;
			itemCounts[key] = new ItemPoolCount(ad.pi.minCount, Mathf.Max(ad.pi.minCount, ad.pi.maxCount));
			freeItems[key] = new List<GameObject>();
			for (int i = 0; i < ad.pi.minCount; i++)
			{
				freeItems[key].Add(CreateCopy(key));
			}
		}
	}

	GameObject CreateCopy(string key)
	{
		AssetDetails ad = assetsByKey[key];
		GameObject go = Instantiate(ad.pi.gameObject);
		go.name = ad.Name;
		go.SetActive(false);
		go.transform.SetParent(transform);
		itemCounts[key].currCount++;
		return go;
	}

	/// <summary>
	/// An active copy named exactly name; null (with an error) when no prefab is listed for them.
	/// </summary>
	public GameObject GetItemFromPool(Tags.GameTags tag, string name)
	{
		if (!isBuilt) BuildPools();
		string key = Tags.GetTagFor(tag) + "/" + name;
		if (!assetsByKey.ContainsKey(key))
		{
			Debug.LogError("[ObjectPool] Nothing pooled as " + key);
			return null;
		}
		List<GameObject> free = freeItems[key];
		itemCounts[key].currCount -= free.RemoveAll(g => g == null);
		GameObject go;
		if (free.Count > 0)
		{
			go = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		else
		{
			go = CreateCopy(key);
		}
		outItems[go] = key;
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// Resets the copy, parks it under the pool (or destroys it), then calls back. An object the
	/// pool did not make is only reset and deactivated.
	/// </summary>
	public void ReturnItemToPool(GameObject obj, Action callback = null)
	{
		string key;
		if (!outItems.TryGetValue(obj, out key)) key = obj.tag + "/" + obj.name;
		outItems.Remove(obj);
		AssetDetails ad = assetsByKey.ContainsKey(key) ? assetsByKey[key] : null;
		// A second return of an idle copy changes nothing.
		if (ad == null || !freeItems[key].Contains(obj))
		{
			foreach (Component c in obj.GetComponentsInChildren(typeof(IResetToDefaults), true))
			{
				((IResetToDefaults)c).ResetToDefaults();
			}
			if (ad == null)
			{
				obj.SetActive(false);
			}
			else if (ad.pi.isSingleUse || freeItems[key].Count >= itemCounts[key].maxCount)
			{
				itemCounts[key].currCount--;
				Destroy(obj);
			}
			else
			{
				if (!ad.pi.isActiveAfterReturn) obj.SetActive(false);
				obj.transform.SetParent(transform);
				freeItems[key].Add(obj);
			}
		}
		if (callback != null) callback();
	}

	/// <summary>
	/// Returns every copy still handed out, e.g. before a scene load. A copy held inside another copy stays in it:
	/// that copy is parked in the pool already, or goes back here and takes it along.
	/// </summary>
	public void DisablePoolItems()
	{
		foreach (GameObject go in new List<GameObject>(outItems.Keys).FindAll(g => g == null || !IsInsideCopy(g.transform.parent)))
		{
			if (go == null) outItems.Remove(go);
			else if (outItems.ContainsKey(go)) ReturnItemToPool(go);
		}
	}

	bool IsInsideCopy(Transform t)
	{
		return t != null && (t.parent == transform || outItems.ContainsKey(t.gameObject) || IsInsideCopy(t.parent));
	}
}
