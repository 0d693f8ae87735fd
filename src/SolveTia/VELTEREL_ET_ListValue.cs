/*
 * Fills one pooled row of a list or dictionary window with a single element. Initialize stores
 * where the element came from, resets the row to its plain-value layout, then asks
 * VELTEREL_EasyTesting for the element's kind. Arrays, lists, dictionaries and custom classes get
 * an Open button that opens a nested window named like scores[2]; colours show a swatch,
 * GameObjects their name, other values their ToString text. Because rows are reused, each call
 * overwrites the previous row's layout, button listener and text.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using System.Reflection;

namespace SolveTia {
   public class VELTEREL_ET_ListValue : MonoBehaviour, IReset {
      private FieldInfo _fieldInfo;
      private UnityEngine.Object _dataObj;
      public Text SN;
      public Image ValueImage;
      public Text ValueText;

      public GameObject ValueFieldObj;
      public GameObject NestedObj;
      public Button NestedObjButton;
      public Text NestedObjText;
      private const string strOpen = "Open";

      private VELTEREL_EasyTesting.FieldType _fieldType;

      private int _index;
      private string _path;
      private string _listName;

      //ui color def
      private Color defValCol;

      //assignments
      public void Initialize(FieldInfo finfo, object val, int valueIndex,
         string path, string listName, UnityEngine.Object dataObj) {
         _index = valueIndex;
         _path = path;
         _listName = listName;
         _fieldInfo = finfo;
         _dataObj = dataObj;

         // The fallback swatch colour is read from whatever ValueImage shows at this call, and
         // ResetToDefaults puts that colour back.
         defValCol = ValueImage.color;

         // SN is optional; rows without a serial-number label skip it.
         if (SN != null)
            SN.text = _index.ToString();

         // Resetting the layout first matters for recycled rows: a row that last showed a nested
         // element would otherwise keep the Open button instead of the value box.
         MakeDefaultField();
         CheckValueTypeAndUpdate(val);
      }

      //decide type of ui to use
      private void CheckValueTypeAndUpdate(object val) {
         //get the type of val
         _fieldType = VELTEREL_EasyTesting.Instance.GetFieldType(val);
         switch (_fieldType) {
            case VELTEREL_EasyTesting.FieldType.Array:
               // The delegate captures val but reads _listName, _index and _path when clicked;
               // element 2 of a field named scores opens a window named scores[2].
               MakeNestedField(delegate {
                  VELTEREL_EasyTesting.Instance.OpenNestedFieldWindow(
                     _fieldInfo, val, _listName + "[" + _index + "]", _path, _dataObj, _fieldType);
               });
               break;
            case VELTEREL_EasyTesting.FieldType.List:
               MakeNestedField(delegate {
                  VELTEREL_EasyTesting.Instance.OpenNestedFieldWindow(
                     _fieldInfo, val, _listName + "[" + _index + "]", _path, _dataObj, _fieldType);
               });
               break;
            case VELTEREL_EasyTesting.FieldType.Dictionary:
               MakeNestedField(delegate {
                  VELTEREL_EasyTesting.Instance.OpenNestedFieldWindow(
                     _fieldInfo, val, _listName + "[" + _index + "]", _path, _dataObj, _fieldType);
               });
               break;
            case VELTEREL_EasyTesting.FieldType.CustomClass:
               MakeNestedField(delegate {
                  VELTEREL_EasyTesting.Instance.OpenNestedFieldWindow(
                     _fieldInfo, val, _listName + "[" + _index + "]", _path, _dataObj, _fieldType);
               });
               break;
            case VELTEREL_EasyTesting.FieldType.Color:
               // Colour values show the swatch only; the text a recycled row showed is cleared.
               ValueImage.color = (Color)val;
               ValueText.text = string.Empty;
               break;
            case VELTEREL_EasyTesting.FieldType.GameObject:
               GameObject go = (GameObject)val;
               // A destroyed GameObject element shows as "null", as Unity prints one.
               ValueText.text = go != null ? go.name : "null";
               break;
            case VELTEREL_EasyTesting.FieldType.Unsupported:
               ValueText.text = "Unsupported Type";
               break;
            default:
               ValueText.text = val.ToString();
               break;
         }
      }

      //bring nested prefab forward
      private void MakeNestedField(UnityEngine.Events.UnityAction nestedButtonDelegate) {
         ValueFieldObj.SetActive(false);
         NestedObj.SetActive(true);
         NestedObjText.text = strOpen;

         // Removing old listeners first keeps a recycled row from also opening the previous
         // element's window.
         NestedObjButton.onClick.RemoveAllListeners();
         NestedObjButton.onClick.AddListener(nestedButtonDelegate);
      }

      //bring default prefab forward
      private void MakeDefaultField() {
         ValueFieldObj.SetActive(true);
         NestedObj.SetActive(false);
      }

      //resetting back to defaults in case ui was recycled
      public void ResetToDefaults() {
         // Only the swatch colour is restored here; text and layout are reset by the next
         // Initialize.
         ValueImage.color = defValCol;
      }
   }
}
