using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTia {
   //Dictionary field that manages dictionaries
   public class VELTEREL_ET_DictField : VELTEREL_ET_Field {
      /// <summary>
      /// Holds the dictionary instance itself; a null here makes CheckTypeAndCreate close the
      /// window instead of drawing entries.
      /// </summary>
      private object _dictObj;
      private VELTEREL_EasyTesting.FieldType _listType;
      private string _path;
      private string _fieldName;

      [Header("Dictionary Field Props")]
      public GameObject ET_DictKeyPrefab;
      public GameObject ET_DictValuePrefab;
      public Text CountText;
      public GameObject ValuesContainer;
      public Text MiniVal;


      //object pooling
      private List<GameObject> dictKeyObjs = new List<GameObject>();
      private List<GameObject> dictValueObjs = new List<GameObject>();

      //dictionary
      private List<object> keys = new List<object>();
      private List<object> values = new List<object>();

      public void Initialize(System.Reflection.FieldInfo finfo, object dictObj, string fieldName,
         string path, UnityEngine.Object dataObj, VELTEREL_EasyTesting.FieldType fieldType) {
         _scriptInstance = dataObj;
         _listType = fieldType;
         _dictObj = dictObj;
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

      //check if the dictionary contains proper values
      private void CheckTypeAndCreate() {
         int count = 0;

         //check if the given dictionary is null
         if (_dictObj == null) {
            //close this window with a message if dictionary no longer exists
            VELTEREL_EasyTesting.Instance.DisplayMessage("Field no longer exists!", VELTEREL_ET_Message.MessageType.Warning,
               (RectTransform)transform, 3);
            CloseWindow();
            return;
         }

         // This cast throws if the object passed in does not implement IDictionary.
         IDictionary dict = (IDictionary)_dictObj;
         count = dict.Count;
         // The snapshot is taken before the coroutine starts, so entries added later appear only
         // after a refresh.
         GetKeysAndValues(dict);
         // The count text below is set at once, before the coroutine has drawn any rows.
         StartCoroutine(PopulateDictionary());

         //display count
         CountText.text = count.ToString();
         MiniVal.text = "(C)" + count.ToString();
      }

      private void GetKeysAndValues(IDictionary dict) {
         // Cleared first so a refresh does not append to the entries from the previous snapshot.
         keys.Clear();
         values.Clear();

         foreach (var key in dict.Keys)
            keys.Add(key);

         // Keys and Values of one IDictionary enumerate in matching order, which keeps the two
         // lists aligned.
         foreach (var val in dict.Values)
            values.Add(val);
      }

      //generate dictionary's elements ui
      private IEnumerator PopulateDictionary() {
         // One row is built per frame so large dictionaries do not stall a single frame; a key row
         // always comes before its value row.
         for (int i = 0; i < keys.Count; i++) {
            CreateKey(i, keys[i]);
            yield return null;

            CreateValue(i, values[i]);
            yield return null;
         }
      }

      private void CreateKey(int index, object val) {
         // A pooled row is reused when one matches the prefab's tag and name; a new one is
         // instantiated only when the pool returns null.
         GameObject valObj = GetItemFromPool(ET_DictKeyPrefab.tag, ET_DictKeyPrefab.name);
         if (valObj == null)
            valObj = Instantiate(ET_DictKeyPrefab);

         valObj.transform.SetParent(ValuesContainer.transform);
         // Reset after SetParent so the row keeps a scale of one under the container.
         valObj.transform.localScale = Vector3.one;

         //initialize the key
         valObj.GetComponent<VELTEREL_ET_ListValue>()
            .Initialize(_fieldInfo, val, index, _path, _fieldName, _scriptInstance);

         //add in the list
         dictKeyObjs.Add(valObj);
      }

      /// <summary>
      /// Value rows use the same list-value component as key rows, with the same index as their
      /// key.
      /// </summary>
      private void CreateValue(int index, object val) {
         GameObject valObj = GetItemFromPool(ET_DictValuePrefab.tag, ET_DictValuePrefab.name);
         if (valObj == null)
            valObj = Instantiate(ET_DictValuePrefab);

         valObj.transform.SetParent(ValuesContainer.transform);
         valObj.transform.localScale = Vector3.one;

         //initialize the value
         valObj.GetComponent<VELTEREL_ET_ListValue>()
            .Initialize(_fieldInfo, val, index, _path, _fieldName, _scriptInstance);

         //add in the list
         dictValueObjs.Add(valObj);
      }

      //return all the objects to pool
      private void ReturnValObjsToPool() {
         for (int i = 0; i < dictKeyObjs.Count; i++) {
            ReturnItemToPool(dictKeyObjs[i]);
         }

         for (int i = 0; i < dictValueObjs.Count; i++) {
            ReturnItemToPool(dictValueObjs[i]);
         }

         dictKeyObjs.Clear();
         dictValueObjs.Clear();
      }

      //refresh in the scene if the values are not updating
      public void RefreshDictionary() {
         //stop all the coroutines running currently, and start the existence check again
         StopAllCoroutines();
         StartFieldExistenceCheck();

         //return all the items to pool
         ReturnValObjsToPool();

         //start the creation process all over
         CheckTypeAndCreate();
      }

      /// <summary>
      /// Leaving the current view also leaves edit mode.
      /// </summary>
      public override void SwitchViews() {
         base.SwitchViews();
         DisableEditMode();
      }
   }
}
