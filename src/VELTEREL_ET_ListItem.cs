/*
 * One entry of a browsing list that stands for a GameObject, a script or a field. Initialize
 * stores the label, kind, object and optional FieldInfo and picks the matching icon; a click
 * raises one of two static events, so one subscriber hears every item.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Reflection;
using SolveTia;
using System;

//each list box item
public class VELTEREL_ET_ListItem : MonoBehaviour {
   public Text NameText;
   public Image Icon;

   public Sprite GOIcon;
   public Sprite ScriptIcon;
   public Sprite VarIcon;

   /// <summary>
   /// Protected so VELTEREL_ET_PathButton can set the type and object without going through
   /// Initialize.
   /// </summary>
   protected LI_Type _type;
   protected UnityEngine.Object _obj;

   private FieldInfo _fieldInfo;


   //definations and events
   public enum LI_Type {
      GameObject,
      Script,
      Field
   }

   /// <summary>
   /// Raised for GameObject and script items with the item's object and kind; being static, it is
   /// shared by all items.
   /// </summary>
   public static event Action<UnityEngine.Object, LI_Type> listItemClicked;
   public static event Action<FieldInfo> fieldItemClicked;


   //assignments
   public void Initialize(string name, LI_Type objType, UnityEngine.Object obj, FieldInfo fieldInfo = null) {
      NameText.text = name;
      _type = objType;
      _obj = obj;
      _fieldInfo = fieldInfo;

      ApplyIcon();
   }

   private void ApplyIcon() {
      switch (_type) {
         case LI_Type.GameObject:
            Icon.sprite = GOIcon;
            break;
         case LI_Type.Script:
            Icon.sprite = ScriptIcon;
            break;
         case LI_Type.Field:
            Icon.sprite = VarIcon;
            break;
         default:
            break;
      }
   }

   //when list item is clicked
   public void OnClick() {
      // Field items report only their FieldInfo; every other kind reports the object and kind. The
      // null checks make a click with no subscribers do nothing.
      if (_type == LI_Type.Field) {
         if (VELTEREL_ET_ListItem.fieldItemClicked != null)
            fieldItemClicked.Invoke(_fieldInfo);
      }
      else {
         if (VELTEREL_ET_ListItem.listItemClicked != null)
            listItemClicked.Invoke(_obj, _type);
      }
   }

   /// <summary>
   /// Raises listItemClicked with any given kind and object instead of the stored ones;
   /// VELTEREL_ET_PathButton calls it.
   /// </summary>
   public void ClickEvent(LI_Type type, UnityEngine.Object obj) {
      if (VELTEREL_ET_ListItem.listItemClicked != null)
         listItemClicked.Invoke(obj, type);
   }
}
