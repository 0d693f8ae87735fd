/*
 * Lists every game objective as a pooled row. On enable it returns the rows from the last showing
 * to the pool. A coroutine then adds one row per objective per frame and, once all rows exist,
 * reorders them: completed rows go above rows with progress, which go above untouched rows.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class UIObjectivesMenu : MonoBehaviour {

    public GameObject ObjsContainer;

    List<GameObject> objsList = new List<GameObject>();

    private void OnEnable()
    {
        ResetMenu();
        StartCoroutine(LoadObjectives());
    }

    void ResetMenu()
    {
        // Rows stay in objsList across enables; without this step they would pile up.
        for (int i = 0; i < objsList.Count; i++)
        {
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(objsList[i]);
        }

        objsList.Clear();
    }

    IEnumerator LoadObjectives()
    {
        Dictionary<string, VELTEREL_DR_Objective> objs = VELTEREL_DR_Singleton<VELTEREL_DR_ObjectivesManager>.Instance.GetGameObjectives();

        foreach (VELTEREL_DR_Objective o in objs.Values)
        {
            GameObject obj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, Tags.Prefabs.UI_Objective);
            obj.transform.SetParent(ObjsContainer.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.GetComponent<UIObjective>().Initialize(o);
            objsList.Add(obj);
            // Adding one row per frame spreads the pool work over several frames.
            yield return null;
        }

        // The order of the two passes matters, because each SetAsFirstSibling pushes earlier moves
        // down and so the second pass wins. For example, with A in progress, B completed with
        // progress, and C in progress, the first pass gives C, B, A and the second gives B, C, A.
        ShowMostCompletedObjectivesOnTop();
        BringCompletedObjectivesToTop();
    }

    void ShowMostCompletedObjectivesOnTop()
    {
        for (int i = 0; i < objsList.Count; i++)
        {
            UIObjective obj = objsList[i].GetComponent<UIObjective>();

            float completionPercentage = obj.GetCompletionPercentage();

            if (completionPercentage > 0)
            {
                objsList[i].transform.SetAsFirstSibling();
            }
        }
    }

    void BringCompletedObjectivesToTop()
    {
        for (int i = 0; i < objsList.Count; i++)
        {
            UIObjective obj = objsList[i].GetComponent<UIObjective>();

            if (obj.isRewardAvailable())
            {
                objsList[i].transform.SetAsFirstSibling();
            }
        }
    }
}
