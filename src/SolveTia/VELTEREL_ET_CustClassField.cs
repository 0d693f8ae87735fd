/*
 * Lists the fields of an object held inside a reflected field as paired name and value rows.
 * Initialize records the object and labels, then CheckTypeAndCreate reads its fields and their
 * values. It then starts a coroutine that adds one name row and one value row per field, each a
 * frame apart. RefreshValues stops that work, returns the rows to the pool and rebuilds them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Reflection;

namespace SolveTia
{
	public class VELTEREL_ET_CustClassField : VELTEREL_ET_Field {
		/// <summary>
		/// DeclaredOnly drops inherited fields. Static fields are included too, and GetValue
		/// ignores the instance for them.
		/// </summary>
		const BindingFlags flags = BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Static|BindingFlags.DeclaredOnly;
		
		[Header("Custom Class Field Props")]
		public GameObject ET_FieldNamePrefab;
		public GameObject ET_FieldValPrefab;
		public Text CountText;
		public GameObject ValuesContainer;
		public Text MiniVal;
		
		object _classObj;
		string _path;
		string _fieldName;
		List<GameObject> fieldNameObjs = new List<GameObject>();
		List<GameObject> fieldValObjs = new List<GameObject>();
		List<object> keys = new List<object>();
		List<object> values = new List<object>();
		List<FieldInfo> _fields = new List<FieldInfo>();

		public void Initialize(FieldInfo finfo, object classObj, string fieldName, string path, UnityEngine.Object dataObj, VELTEREL_EasyTesting.FieldType fieldType)
		{
			_scriptInstance = dataObj;
			_classObj = classObj;
			_path = path;
			_fieldName = fieldName;
			_fieldInfo = finfo;
			NameText.text = fieldName;
			MiniName.text = fieldName;
			PathText.text = path;
			TypeText.text = classObj.GetType().Name;
			StartFieldExistenceCheck();
			CheckTypeAndCreate();
		}

		void CheckTypeAndCreate()
		{
			int count = 0;
			if(_classObj == null)
			{
				VELTEREL_Singleton<VELTEREL_EasyTesting>.Instance.DisplayMessage("Field no longer exists!", VELTEREL_ET_Message.MessageType.Warning, (RectTransform)this.transform, 3);
				CloseWindow();
			}
			LoadFields(_classObj);
			LoadKeysAndValues();
			count = _fields.Count;
			StartCoroutine(PopulateClassFields());
			// The count appears at once, while the rows keep filling in over later frames.
			CountText.text = count.ToString();
			MiniVal.text = "(C)" + count.ToString();
		}
		
		void LoadFields(object obj)
		{
			_fields.Clear();
			FieldInfo[] finfos = obj.GetType().GetFields(flags);
			for(int i = 0;i<finfos.Length;i++)
			{
				_fields.Add(finfos[i]);
			}
		}
		
		void LoadKeysAndValues()
		{
			keys.Clear();
			values.Clear();
			for(int i = 0;i<_fields.Count;i++)
			{
				keys.Add(_fields[i].Name);
				// Values are a snapshot taken at load, so they change only on RefreshValues.
				values.Add(_fields[i].GetValue(_classObj));
			}
		}

		IEnumerator PopulateClassFields()
		{
			for(int i=0;i<keys.Count;i++)
			{
				CreateKey(i, keys[i]);
				yield return null;
				CreateValue(i, values[i]);
				yield return null;
			}
		}

		void CreateKey(int index, object val)
		{
			// Rows are looked up in the pool by the prefab's tag and name, and a new one is
			// instantiated only when the pool returns none.
			GameObject go = GetItemFromPool(ET_FieldNamePrefab.tag, ET_FieldNamePrefab.name);
			if(go == null)
			{
				go = Instantiate(ET_FieldNamePrefab);
			}
			go.transform.SetParent(ValuesContainer.transform);
			go.transform.localScale = Vector3.one;
			// The name and value rows share index i, which pairs them. Both use
			// VELTEREL_ET_ListValue.
			go.GetComponent<VELTEREL_ET_ListValue>().Initialize(_fieldInfo, val, index, _path, _fieldName, _scriptInstance);
			fieldNameObjs.Add(go);
		}

		void CreateValue(int index, object val)
		{
			GameObject go = GetItemFromPool(ET_FieldValPrefab.tag, ET_FieldValPrefab.name);
			if(go == null)
			{
				go = Instantiate(ET_FieldValPrefab);
			}
			go.transform.SetParent(ValuesContainer.transform);
			go.transform.localScale = Vector3.one;
			go.GetComponent<VELTEREL_ET_ListValue>().Initialize(_fieldInfo, val, index, _path, _fieldName, _scriptInstance);
			fieldValObjs.Add(go);
		}

		void ReturnValObjsToPool()
		{
			// Rows go back to the pool before the lists are cleared, so none are orphaned.
			for(int i=0;i<fieldNameObjs.Count;i++)
			{
				ReturnItemToPool(fieldNameObjs[i]);
			}
			for(int i=0;i<fieldValObjs.Count;i++)
			{
				ReturnItemToPool(fieldValObjs[i]);
			}
			fieldNameObjs.Clear();
			fieldValObjs.Clear();
		}

		public void RefreshValues()
		{
			// Stops the running fill first, so it cannot keep indexing keys and values while they
			// are cleared and reloaded. The existence check it stops too starts again.
			StopAllCoroutines();
			StartFieldExistenceCheck();
			ReturnValObjsToPool();
			CheckTypeAndCreate();
		}

		public override void SwitchViews()
		{
			base.SwitchViews();
			DisableEditMode();
		}
	}
}
