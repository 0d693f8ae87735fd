using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTia {
   //List field that manages lists
   public class VELTEREL_ET_ListField : VELTEREL_ET_Field {
      /// <summary>
      /// Holds the list instance; a null here closes the window with a warning.
      /// </summary>
      private object _listObj;
      private VELTEREL_EasyTesting.FieldType _listType;
      private string _path;
      private string _fieldName;

      [Header("List Field Props")]
      public GameObject ET_ListValuePrefab;
      public Text CountText;
      public GameObject ValuesContainer;
      public Text MiniVal;


      //object pooling
      private List<GameObject> listValuesObjs = new List<GameObject>();

      public void Initialize(FieldInfo finfo, object listObj, string fieldName,
         string path, UnityEngine.Object dataObj, VELTEREL_EasyTesting.FieldType listType) {
         _scriptInstance = dataObj;
         _listType = listType;
         _listObj = listObj;
         _path = path;
         _fieldName = fieldName;
         _fieldInfo = finfo;

         NameText.text = fieldName;
         MiniName.text = fieldName;
         PathText.text = path;
         TypeText.text = _listType.ToString();

         StartFieldExistenceCheck();
         CheckTypeAndCreate();
      }

      //check if the list contains proper values
      private void CheckTypeAndCreate() {
         int count = 0;

         //check if the given list is null
         if (_listObj == null) {
            //close this window with a message if list no longer exists
            VELTEREL_EasyTesting.Instance.DisplayMessage("Field no longer exists!", VELTEREL_ET_Message.MessageType.Warning,
               (RectTransform)transform, 3);
            CloseWindow();
            return;
         }

         // Any IList works here, so arrays are drawn the same way as lists; a non-IList object
         // throws on this cast.
         IList list = (IList)_listObj;
         count = list.Count;
         // The count shown below is read now, before the rows are built over the following frames.
         StartCoroutine(CreateValues(list));

         //display count
         CountText.text = count.ToString();
         MiniVal.text = "(C)" + count.ToString();
      }

      //generate list's elements ui
      private IEnumerator CreateValues(IList list) {
         int i = 0;
         // Enumerates a copy taken now, so the game may change the list while rows are being
         // built.
         foreach (var listVal in new ArrayList(list)) {
            //call to method to create ui for the element
            CreateValue(i, listVal);
            i++;
            // One row per frame keeps long lists from stalling a single frame.
            yield return null;
         }
      }

      private void CreateValue(int index, object val) {
         // A pooled row is reused when its tag and name match the prefab; a new one is made only
         // otherwise.
         GameObject valObj = GetItemFromPool(ET_ListValuePrefab.tag, ET_ListValuePrefab.name);
         if (valObj == null)
            valObj = Instantiate(ET_ListValuePrefab);

         valObj.transform.SetParent(ValuesContainer.transform);
         // Scale is reset after reparenting so recycled rows keep a scale of one.
         valObj.transform.localScale = Vector3.one;

         //initialize the list values
         valObj.GetComponent<VELTEREL_ET_ListValue>()
            .Initialize(_fieldInfo, val, index, _path, _fieldName, _scriptInstance);

         //add in the list
         listValuesObjs.Add(valObj);
      }

      //return all the objects to pool
      private void ReturnValObjsToPool() {
         for (int i = 0; i < listValuesObjs.Count; i++) {
            ReturnItemToPool(listValuesObjs[i]);
         }

         listValuesObjs.Clear();
      }

      //refresh in the scene if the values are not updating
      public void RefreshList() {
         //stop all the coroutines running currently, and start the existence check again
         StopAllCoroutines();
         StartFieldExistenceCheck();

         //return all the items to pool
         ReturnValObjsToPool();

         //start the creation process all over
         CheckTypeAndCreate();
      }

      public override void SwitchViews() {
         base.SwitchViews();
         DisableEditMode();
      }
   }
}
