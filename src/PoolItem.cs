/*
 * Plain data component holding pool settings fields, with no behaviour.
 */
using UnityEngine;

public class PoolItem : MonoBehaviour {
	
	public bool isSingleUse;

	public bool isActiveAfterReturn;

    public int minCount=1, maxCount=1;
}
