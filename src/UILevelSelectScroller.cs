/*
 * A horizontal level-select carousel. When the parent canvas finishes its UIAnimator animation, it
 * takes one pooled selector per level map, one per frame, and parents each under SlotsHolder. It
 * then tweens the holder so the first slot sits under this object. Trigger contacts record the
 * slot last passed over, and ending a drag tweens to that slot, or back to the locked slot when
 * swiping past either end. Two static events tell selectors when movement starts and which slot
 * the carousel settled on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UILevelSelectScroller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEndDragHandler, IEventSystemHandler, IBeginDragHandler, IResetToDefaults
{
	public GameObject SlotsHolder;
	private GameObject lastEnteredSlot;
	private GameObject lastLockedSlot;
	private List<GameObject> slotsList = new List<GameObject> ();
	public delegate void SlotLockedTo (GameObject slot);

	public static event SlotLockedTo slotLockedTo;

	public delegate void SlotsDragStarted ();

	public static event SlotsDragStarted slotsDragStarted;

	private GameObject rootObj;
	private bool Dragged;

	void Awake ()
	{
		// Initialize runs only when UIAnimator reports this canvas object finished animating, so
		// slots load after the screen's entry animation.
		rootObj = VELTEREL_Utilities.GetParentCanvas (gameObject).gameObject;
	}

	void OnEnable ()
	{
		UIAnimator.animComplete += UIAnimator_animComplete;
	}

	void OnDisable ()
	{
		UIAnimator.animComplete -= UIAnimator_animComplete;
	}

	void UIAnimator_animComplete (GameObject obj)
	{
		if (obj == rootObj) {
			Initialize ();
		}
	}

	public void OnPointerUp (PointerEventData data)
	{
		// Pointer down cancelled any lock tween; without a drag to end, the lock starts again.
		if (!Dragged && lastLockedSlot != null) {
			LockToSlot (lastLockedSlot);
		}
	}

	public void OnPointerDown (PointerEventData data)
	{
		HandlescrollContentPointerDown (data);
	}

	public void OnBeginDrag (PointerEventData data)
	{
		Dragged = true;
		if (slotsDragStarted != null) {
			slotsDragStarted ();
		}
	}

	public void OnEndDrag (PointerEventData data)
	{
		if (!Dragged) {
			return;
		}
		HandlescrollContentPointerUp (data);

	}

	void HandlescrollContentPointerDown (PointerEventData data)
	{
		LeanTween.cancel (gameObject);
		// The cancelled lock would have cleared this at its end; a drag sets it again.
		Dragged = false;

	}

	void HandlescrollContentPointerUp (PointerEventData data)
	{
		LeanTween.cancel (gameObject);
		// Swipe direction from press to release: pressed at x=500 and released at x=300 gives +1,
		// a swipe left toward the next slot. Mathf.Sign returns +1 for zero movement too.
		int dir = (int)Mathf.Sign (data.pressPosition.x - data.position.x);
		int index = slotsList.IndexOf (lastLockedSlot);
		// At the first slot a rightward swipe (-1), or at the last slot a leftward one (+1), has
		// nowhere to go, so the carousel snaps back to the locked slot.
		if (index == 0 && dir == -1) {
			LockToSlot (lastLockedSlot);
			return;
		}
		if (index == slotsList.Count - 1 && dir == 1) {
			LockToSlot (lastLockedSlot);
			return;
		}
		// Otherwise it settles on whichever slot the trigger last touched during the drag.
		LockToSlot (lastEnteredSlot);
	}

	public void Initialize ()
	{
		StartCoroutine (LoadLevels ());
	}

	private IEnumerator LoadLevels ()
	{
		VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericLoading ();
		Dictionary<string,LevelMap> levelsDataDict = VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.LevelsDataDict;
		// Slot order follows the enumeration order of the dictionary's Values.
		List<LevelMap> levels = new List<LevelMap> (levelsDataDict.Values);
		for (int i = 0; i < levels.Count; i++) {
			GameObject levelSelector = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (Tags.GameTags.UI, "UI_LevelSelector");
			levelSelector.GetComponent<UILevelSelector> ().Initialize (levels [i]._levelID);
			ResetSlotPos (levelSelector);
			slotsList.Add (levelSelector);
			// Yielding once per slot spreads pool fetches and setup across frames while the
			// loading overlay shows.
			yield return null;
		}
		VELTEREL_DR_Singleton<UISystem>.Instance.CloseGenericLoading ();
		// After every slot is placed, the carousel locks onto index 0.
		StartCoroutine (AutoMoveToSlot (0));

	}

	void ResetSlotPos (GameObject slot)
	{
		// Reparenting into a layout can leave odd scale and depth, so scale is reset to one and
		// local z to zero.
		slot.transform.SetParent (SlotsHolder.transform);
		slot.transform.localScale = Vector3.one;
		Vector3 temp = slot.transform.localPosition;
		temp.z = 0;
		slot.transform.localPosition = temp;
	}

	void MoveSlotsHolderByX (float x)
	{
		SlotsHolder.transform.position = new Vector3 (x, SlotsHolder.transform.position.y, SlotsHolder.transform.position.z);
	}

	void LockToSlot (GameObject slot)
	{
		slotsDragStarted ();
		LeanTween.cancel (gameObject);
		// Offset that brings the slot under this object: scroller at x=0 and slot at x=3 gives -3,
		// so a holder at x=5 tweens to x=2 over 0.5 s.
		float moveAmt = transform.position.x - slot.transform.position.x;
		float currPosX = SlotsHolder.transform.position.x;
		LeanTween.value (gameObject, MoveSlotsHolderByX, currPosX, currPosX + moveAmt, 0.5f).setEase (LeanTweenType.easeOutSine).setOnComplete (() => {
			OnSlotLockComplete ();
		});
		// The target is stored at once, before the tween ends, so next and previous moves count
		// from where the carousel is heading.
		lastLockedSlot = slot;
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		// Keeps the most recent slot collider; this is the slot a drag release snaps to.
		if (col.gameObject != lastEnteredSlot) {
			lastEnteredSlot = col.gameObject;
		}
	}

	IEnumerator AutoMoveToSlot (int slotIndex)
	{
		// An index outside the list, including any index when the list is empty, locks nothing.
		if (slotIndex >= 0 && slotIndex <= slotsList.Count - 1) {
			LockToSlot (slotsList [slotIndex]);
		}
		yield return null;
	}

	public void MoveToNextSlot ()
	{
		// IndexOf gives -1 when nothing is locked, so this moves to slot 0; with an empty list,
		// Count - 1 is also -1 and nothing moves.
		int lockedSlotIndex = slotsList.IndexOf (lastLockedSlot);
		if (lockedSlotIndex != slotsList.Count - 1) {
			LockToSlot (slotsList [lockedSlotIndex + 1]);
		}
	}

	public void MoveToPreviousSlot ()
	{
		int lockedSlotIndex = slotsList.IndexOf (lastLockedSlot);
		// -1 when nothing is locked yet: there is no previous slot.
		if (lockedSlotIndex > 0) {
			LockToSlot (slotsList [lockedSlotIndex - 1]);
		}
	}

	private void OnSlotLockComplete ()
	{
		// Selectors compare this slot with themselves to re-enable only the settled card's button.
		slotLockedTo (lastLockedSlot);
		Dragged = false;
	}

	#region IResetToDefaults implementation

	public void ResetToDefaults ()
	{
		for (int i = 0; i < slotsList.Count; i++) {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (slotsList [i], null);
		}
		// Cleared after returning every slot so a later Initialize rebuilds from an empty list.
		slotsList.Clear ();
	}

	#endregion
}
