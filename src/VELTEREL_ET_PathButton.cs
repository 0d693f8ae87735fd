/*
 * List item set up without an icon; Click raises listItemClicked with its stored object and kind,
 * even for fields.
 */
using UnityEngine;
using UnityEngine.UI;

using SolveTia;
using System;

public class VELTEREL_ET_PathButton : VELTEREL_ET_ListItem {
   public void Initialize(string name, UnityEngine.Object obj, LI_Type type) {
      NameText.text = name;
      this._obj = obj;
      this._type = type;
   }

   public void Click() {
      ClickEvent(_type, _obj);
   }
}
