/*
 * Builds a horizontal strip of quick-select drone slots and scrolls it. The first menuOpened
 * starts LoadDrones, which fills SlotsHolder with pooled slots plus one padding slot. Selecting a
 * slot tweens the holder so that slot lines up with this object's x, kept within the holder's
 * bounds. Touching the strip cancels a running tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class UIDroneQuickSelectScroller : MonoBehaviour, IPointerDownHandler
{
    public GameObject SlotsHolder;
    public RectTransform slotsRT;
    public RectTransform parentRT;
    public CanvasScaler CS;
    bool Dragged = false;
    List<GameObject> slotsList = new List<GameObject>();
    GameObject PadSlot;
    /// <summary>
    /// Cleared only at the end of LoadDrones, after all slots exist; later menuOpened events then
    /// reuse the built strip.
    /// </summary>
    bool isFirstTime = true;
    public static event Action slotsLoadComplete;

    void OnEnable()
    {
        UIDroneSelectMenu.menuOpened += UIDroneSelectMenu_menuOpened;
        UIDroneQuickSelectSlot.droneSlotSelected += UIDroneQuickSelectSlot_droneSlotSelected;
    }

    void OnDisable()
    {
        UIDroneSelectMenu.menuOpened -= UIDroneSelectMenu_menuOpened;
        UIDroneQuickSelectSlot.droneSlotSelected -= UIDroneQuickSelectSlot_droneSlotSelected;
    }
    void UIDroneQuickSelectSlot_droneSlotSelected(GameObject obj)
    {
        MoveXToSlot(obj);
    }

    void UIDroneSelectMenu_menuOpened()
    {
        if(isFirstTime)
            Initialize();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // The tweens are registered on this.gameObject, so cancelling by that object stops a
        // running slot-centering move as soon as the strip is touched.
        LeanTween.cancel(this.gameObject);
    }
    public void Initialize()
    {
        StartCoroutine(LoadDrones());
    }

    /// <summary>
    /// Returns any previous slots to the pool and waits a frame. It then adds one pooled slot per
    /// drone id, given its index, one slot per frame, and finally the padding slot. Last it closes
    /// the loading indicator and raises slotsLoadComplete.
    /// </summary>
    IEnumerator LoadDrones()
    {
        ResetToDefaults();
        yield return null;
        VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericLoading();
        List<string> droneIDs = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetAllDroneIDS();
        for (int j = 0; j < droneIDs.Count;j++)
        {
            GameObject droneSlot = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_DroneQuickSelectSlot");
            droneSlot.GetComponent<UIDroneQuickSelectSlot>().Initialize(droneIDs[j], j);
            ResetSlotPos(droneSlot);
            slotsList.Add(droneSlot);
            yield return null;
        }

        AddPaddingSlot();
        VELTEREL_DR_Singleton<UISystem>.Instance.CloseGenericLoading();
        isFirstTime = false;
        if (slotsLoadComplete != null)
            slotsLoadComplete();
    }

    /// <summary>
    /// The padding slot is a new object with an empty-sprite Image rather than a pooled one, so
    /// ResetToDefaults destroys it instead of returning it.
    /// </summary>
    void AddPaddingSlot()
    {
        PadSlot = new GameObject("PadSlot");
        PadSlot.AddComponent<Image>().sprite= VELTEREL_DR_Singleton<SpritesManager>.Instance.GetEmptySprite();
        ResetSlotPos(PadSlot);
    }

    /// <summary>
    /// Shifts the holder by the gap between this object and the slot. For example, with the holder
    /// at 100, this object at 400 and the slot at 700, the gap is -300 and the target is -200.
    /// </summary>
    void MoveXToSlot(GameObject slotObj)
    {
        float initialX = SlotsHolder.transform.position.x;

        float diffDistance = this.transform.position.x - slotObj.transform.position.x;

        float finalX = initialX + diffDistance;

        MoveSlotsHolderIfPossible(initialX, finalX);
    }

    void MoveSlotsHolderIfPossible(float currX, float targetX)
    {
        // This is the lowest holder x, found in canvas units and then scaled to screen units. For
        // example, parent width 1000, slots width 3000, reference width 1920 and screen width 960
        // give -2000 * 0.5 = -1000.
        float maxRightBoundOffset = parentRT.rect.size.x - slotsRT.rect.size.x;
        float changeFactor = Screen.width / CS.referenceResolution.x;
        maxRightBoundOffset *= (changeFactor);
        if (slotsRT.rect.size.x > parentRT.rect.size.x)//slots width greater than parent width scrollable
        {
            if (targetX <= 0 && targetX >= maxRightBoundOffset)
            {
                LeanTween.value(this.gameObject, (val) => {
                    SlotsHolder.transform.position = new Vector3(val, SlotsHolder.transform.position.y, SlotsHolder.transform.position.z);

                }, currX, targetX, 0.5f).setEase(LeanTweenType.easeOutQuad);
            }
            else if (targetX > 0)
            {
                LeanTween.value(this.gameObject, (val) => {
                    SlotsHolder.transform.position = new Vector3(val, SlotsHolder.transform.position.y, SlotsHolder.transform.position.z);

                }, currX, 0, 0.5f).setEase(LeanTweenType.easeOutQuad);
            }
            else if (targetX < 0)
            {
                // When the target is below the bound, the anchored x is tweened to the bound
                // divided back by changeFactor, which is -2000 in the example above.
                LeanTween.value(this.gameObject, (val) => {
                    slotsRT.anchoredPosition = new Vector3(val, slotsRT.anchoredPosition.y, 0);

                }, slotsRT.anchoredPosition.x, maxRightBoundOffset / changeFactor, 0.5f).setEase(LeanTweenType.easeOutQuad);
            }
        }
    }

    void ResetSlotPos(GameObject slot)
    {
        // A slot is parented under SlotsHolder at scale 1 with local z of 0, so it sits flat in
        // the strip whatever its previous parent was.
        slot.transform.SetParent(SlotsHolder.transform);
        slot.transform.localScale = Vector3.one;
        Vector3 pos = slot.transform.localPosition;
        pos.z = 0;
        slot.transform.localPosition = pos;
    }
    public void ResetToDefaults()
    {
        for (int l = 0; l < slotsList.Count; l++)
        {
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(slotsList[l]);
        }
        slotsList.Clear();
        Destroy(PadSlot);
    }
}
