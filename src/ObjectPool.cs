using UnityEngine;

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
	
	public ItemPoolCount(int c, int cmax)
	{
		minCount = c;
		maxCount = cmax;
	}
}
