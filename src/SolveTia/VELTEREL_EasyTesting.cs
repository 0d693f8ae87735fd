/*
 * Builds an in-game inspector with three drill-down levels: registered test GameObjects, the
 * MonoBehaviours on each of them and their children, and the fields of one chosen component, all
 * found through reflection. Objects join through a static registration event, and clicks on list
 * rows arrive through static list-item events that set currObject or currScript. Each ShowAndLoad
 * method hides every container, shows its own, points the scroll rect at it and restarts a
 * coroutine that rebuilds the rows one per frame. A field click sorts the field's current value
 * with GetFieldType and spawns the matching window prefab, passing an "object > script" path. The
 * header text and breadcrumb buttons are rebuilt for each view, and the panel can be dragged with
 * the mouse or switched between mini and maximized layouts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTia
{
    public sealed class VELTEREL_EasyTesting : VELTEREL_Singleton<VELTEREL_EasyTesting>
    {
        #region Variables
        /// <summary>
        /// Field lookups cover public and non-public, instance and static fields, so static fields
        /// are listed too; private fields declared on base classes are not returned by
        /// Type.GetFields.
        /// </summary>
        private const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Header texts written to CurrentShowingText by UpdateUIHeaderInfo, one for each view.
        /// </summary>
        private const string strTestObjects = "Test Game Objects";
        private const string strScripts = "Scripts";
        private const string strFields = "Fields";
        /// <summary>
        /// Joins the object name and the component type name, e.g. "Player" and "Health" become
        /// "Player &gt; Health".
        /// </summary>
        private const string pathSep = " > ";
        public const float UpdateRate = .5f;

        /// <summary>
        /// Row prefab used by CreateETLI, and button prefab used by UpdatePath for the breadcrumb.
        /// </summary>
        public GameObject ET_LI_Prefab;
        public GameObject ET_PathButPrefab;
        //Type Fields
        public GameObject ET_PrimitiveFieldPrefab;
        /// <summary>
        /// Window prefabs picked by OpenFieldInfoWindow and OpenNestedFieldWindow according to the
        /// FieldType of the field's value.
        /// </summary>
        public GameObject ET_BoolField;
        public GameObject ET_VectorFieldPrefab;
        public GameObject ET_ListFieldPrefab;
        public GameObject ET_DictFieldPrefab;
        public GameObject ET_CustClassFieldPrefab;
        public GameObject ET_ColorFieldPrefab;

        public GameObject ET_MessagePrefab;
        /// <summary>
        /// Each ETC_ container is the parent of one view's rows and becomes ViewScrollRect.content
        /// while that view is shown.
        /// </summary>
        public GameObject ET_PathContainer;
        public GameObject ETC_TestingObjects;
        public GameObject ETC_Scripts;
        public GameObject ETC_Fields;

        /// <summary>
        /// Its RectTransform is cached in Awake as rt and moved by FollowPointer while dragging.
        /// </summary>
        public GameObject MainContainer;
        /// <summary>
        /// Only one of MiniView and MaximizedView is active after a switch; isMiniView records
        /// which.
        /// </summary>
        public GameObject MiniView;
        public GameObject MaximizedView;
        public Text CurrentShowingText;

        /// <summary>
        /// PathText is not written by this class; the breadcrumb is made of button instances under
        /// ET_PathContainer.
        /// </summary>
        public Text PathText;

        public ScrollRect ViewScrollRect;

        //Arrays
        Component[] monoArray;

        //Lists
        List<GameObject> testingObjects = new List<GameObject>();
        /// <summary>
        /// Components of the selected object that have at least one field; cleared before each
        /// script load.
        /// </summary>
        List<UnityEngine.Object> scripts = new List<UnityEngine.Object>();
        /// <summary>
        /// Filled by GetFields, which only appends; GetAllScripts also fills it for every script,
        /// so LoadFieldItems clears it before reading one script.
        /// </summary>
        List<FieldInfo> fields = new List<FieldInfo>();

        /// <summary>
        /// Row GameObjects spawned for each view and for the breadcrumb; the Unload and ClearPath
        /// methods destroy them and empty these lists.
        /// </summary>
        List<GameObject> testObjectsList = new List<GameObject>();
        List<GameObject> scriptItemsList = new List<GameObject>();
        List<GameObject> fieldItemsList = new List<GameObject>();
        List<GameObject> pathItemsList = new List<GameObject>();

        /// <summary>
        /// Components whose namespace exactly equals an entry are skipped, so a nested namespace
        /// such as a child of "UnityEngine.UI" is still listed; components with no namespace are
        /// always kept.
        /// </summary>
        public List<string> excludedNamespaces = new List<string>()
        { "UnityEngine.UI" , "UnityEngine.EventSystems","SolveTia" };

        //Bools
        bool isMoving = false;
        bool isMiniView = true;

        //Strings
        string nameSpace;

        //Transforms
        RectTransform rt;

        /// <summary>
        /// Set by each ShowAndLoad method; RefreshCurrentView reloads this view and the
        /// registration handler checks it.
        /// </summary>
        ViewType currentViewType;

        /// <summary>
        /// Selection made by clicking rows; both are read to build paths and field values, and
        /// either can become null in Unity's sense once its object is destroyed, which the refresh
        /// paths test for.
        /// </summary>
        UnityEngine.Object currObject;
        UnityEngine.Object currScript;

        //Coroutines
        Coroutine loadObjectsCR;
        /// <summary>
        /// Handles of the running load coroutines, kept so a new load stops an unfinished one
        /// first; two loads at once would both append rows to the same list. Each load sets its
        /// handle back to null when it finishes.
        /// </summary>
        Coroutine loadScriptsCR;
        Coroutine loadFieldsCR;

        /// <summary>
        /// Public so it is serialized, but hidden from the Inspector.
        /// </summary>
        [HideInInspector]
        public Vector2 lastOpenedPosition;
        #endregion

        #region Unity Methods
        /// <summary>
        /// Subscribes to static events; OnDisable removes the same handlers so a disabled or
        /// destroyed instance is not called through the static delegates.
        /// </summary>
        void OnEnable()
        {
            VELTEREL_EasyTestingMember.registerTestObject += VELTEREL_EasyTestingMember_registerTestObject;
            VELTEREL_ET_ListItem.listItemClicked += VELTEREL_ET_ListItem_listItemClicked;
            VELTEREL_ET_ListItem.fieldItemClicked += VELTEREL_ET_ListItem_fieldItemClicked;
        }

        void OnDisable()
        {
            VELTEREL_EasyTestingMember.registerTestObject -= VELTEREL_EasyTestingMember_registerTestObject;
            VELTEREL_ET_ListItem.listItemClicked -= VELTEREL_ET_ListItem_listItemClicked;
            VELTEREL_ET_ListItem.fieldItemClicked -= VELTEREL_ET_ListItem_fieldItemClicked;
        }

        void Awake()
        {
            awake();
            // Cached once here because FollowPointer moves this transform every frame of a drag.
            rt = MainContainer.transform as RectTransform;
        }

        void Start()
        {
            // The first listing waits one second; objects that register during that wait appear in
            // it without the "Refresh needed!" header.
            StartCoroutine(LoadObjectsWithDelay());
        }

        /// <summary>
        /// Static, so once the first load has run it stays false for every later instance; until
        /// then, registrations do not mark the view as needing a refresh.
        /// </summary>
        static bool isFirstTime = true;
        private IEnumerator LoadObjectsWithDelay()
        {
            yield return new WaitForSeconds(1.0f);
            ShowAndLoadTestObjects();
            isFirstTime = false;
        }

        /// <summary>
        /// Used when the selected GameObject no longer exists: shows a short warning, drops script
        /// and field rows, and goes back to the object list.
        /// </summary>
        private void RefreshFull()
        {
            DisplayMessage("Refreshing..", VELTEREL_ET_Message.MessageType.Warning, CurrentShowingText.transform as RectTransform, 1);
            UnloadFieldItems();
            UnloadScriptItems();
            ShowAndLoadTestObjects();
        }

        /// <summary>
        /// Reloads the current view, falling back one level when its selection is gone. Example: in
        /// the Fields view with currScript destroyed, the script list of currObject is reloaded; if
        /// currObject is also gone, LoadScriptItems turns that into RefreshFull.
        /// </summary>
        private void RefreshCurrentView()
        {
            switch (currentViewType)
            {
                case ViewType.Objects:
                    ShowAndLoadTestObjects();
                    break;
                case ViewType.Scripts:
                    if (currObject == null)
                    {
                        ShowAndLoadTestObjects();
                    }
                    else
                    {
                        ShowAndLoadScriptItems();
                    }
                    break;
                case ViewType.Fields:
                    if (currScript == null)
                    {
                        ShowAndLoadScriptItems();
                    }
                    else
                    {
                        ShowAndLoadFieldItems();
                    }
                    break;
            }
        }

        /// <summary>
        /// A missing selection, field or value leads to a refresh instead of a window; otherwise
        /// the current value is sorted by its runtime type and opened in a window of that kind.
        /// </summary>
        private void VELTEREL_ET_ListItem_fieldItemClicked(FieldInfo finfo)
        {
            // GetValue on an instance whose object was destroyed is not reached, since the Unity
            // null check on currScript comes first.
            if (currScript == null || finfo == null || finfo.GetValue(currScript) == null)
            {
                RefreshCurrentView();
            }
            else
            {
                var val = finfo.GetValue(currScript);
                OpenFieldInfoWindow(finfo, GetFieldType(val));
            }
        }

        /// <summary>
        /// Row clicks for objects and scripts store the selection and open the next level down;
        /// field rows are ignored here because they report through fieldItemClicked instead.
        /// </summary>
        private void VELTEREL_ET_ListItem_listItemClicked(UnityEngine.Object obj, VELTEREL_ET_ListItem.LI_Type type)
        {
            if (obj == null)
            {
                RefreshCurrentView();
                return;
            }
            switch (type)
            {
                case VELTEREL_ET_ListItem.LI_Type.GameObject:
                    currObject = obj;
                    ShowAndLoadScriptItems();
                    break;
                case VELTEREL_ET_ListItem.LI_Type.Script:
                    currScript = obj;
                    ShowAndLoadFieldItems();
                    break;
                case VELTEREL_ET_ListItem.LI_Type.Field:
                    break;
                default:
                    break;
            }
        }

        private void VELTEREL_EasyTestingMember_registerTestObject(GameObject obj)
        {
            // Duplicate registrations of the same GameObject are ignored, so each object shows
            // once.
            if (!testingObjects.Contains(obj))
            {
                testingObjects.Add(obj);
            }

            // The list is not rebuilt automatically; the header only flags that a refresh would
            // show the new object.
            if (isFirstTime == false && currentViewType == ViewType.Objects)
            {
                CurrentShowingText.text = "<color=red>" + "Refresh needed!" + "</color>";
            }
        }
        #endregion

        #region Get Objects, Scripts and Fields
        /// <summary>
        /// Collects every MonoBehaviour on the object and its children that has at least one field
        /// under flags, skipping excluded namespaces. GetComponentsInChildren(Type) leaves out
        /// inactive children. Afterwards it also appends the fields of every collected script to
        /// the fields list.
        /// </summary>
        private void GetAllScripts(GameObject go)
        {
            monoArray = go.GetComponentsInChildren(typeof(MonoBehaviour));

            for (int i = 0; i < monoArray.Length; i++)
            {
                var m = monoArray[i];
                // nameSpace is a shared scratch field, overwritten for each component.
                nameSpace = m.GetType().Namespace;

                if (nameSpace != null)
                {
                    if (excludedNamespaces.Contains(nameSpace) == false)
                    {
                        if (m.GetType().GetFields(flags).Length > 0)
                        {
                            scripts.Add(m);
                        }
                    }
                }
                else
                {
                    if (m.GetType().GetFields(flags).Length > 0)
                    {
                        scripts.Add(m);
                    }
                }
            }

            for (int i = 0; i < scripts.Count; i++)
            {
                GetFields(scripts[i]);
            }
        }

        /// <summary>
        /// Appends rather than replaces, so callers clear fields first when they want one script's
        /// fields only.
        /// </summary>
        private void GetFields(UnityEngine.Object obj)
        {
            FieldInfo[] fieldInfos = obj.GetType().GetFields(flags);

            for (int i = 0; i < fieldInfos.Length; i++)
            {
                fields.Add(fieldInfos[i]);
            }
        }
        #endregion

        #region Load Objects, Scripts and Fields List Items
        /// <summary>
        /// Rebuilds the object rows one per frame. The loop runs backward so RemoveAt on a
        /// destroyed entry does not shift entries not yet visited, and as a result rows appear
        /// newest registration first.
        /// </summary>
        private IEnumerator LoadTestObjects()
        {
            UpdateUIHeaderInfo(ViewType.Objects);
            UnloadTestObjects();

            for (int i = testingObjects.Count - 1; i >= 0; i--)
            {
                // Unity's equality makes a destroyed GameObject compare equal to null, so
                // destroyed registrations are pruned here.
                if (testingObjects[i] == null)
                {
                    testingObjects.RemoveAt(i);
                }
                else
                {
                    GameObject item = CreateETLI(ETC_TestingObjects, testingObjects[i].name, VELTEREL_ET_ListItem.LI_Type.GameObject, testingObjects[i]);
                    testObjectsList.Add(item);
                    yield return null;
                }
            }

            // Checked after pruning, so a list holding only destroyed objects also reports none.
            if (testingObjects.Count == 0)
            {
                CurrentShowingText.text = "<color=red>No registered objects</color>";
            }
            // Clearing the handle lets the next ShowAndLoadTestObjects skip StopCoroutine.
            loadObjectsCR = null;
        }

        private void UnloadTestObjects()
        {
            // Destroy takes effect at the end of the frame, but the list is emptied at once so new
            // rows can be added immediately.
            for (int i = 0; i < testObjectsList.Count; i++)
            {
                Destroy(testObjectsList[i]);
            }
            testObjectsList.Clear();
        }

        private void HideTestObjects()
        {
            ETC_TestingObjects.SetActive(false);
        }

        /// <summary>
        /// Hides every container, shows the object container, makes it the scroll content, then
        /// restarts the loader after stopping any earlier one.
        /// </summary>
        private void ShowAndLoadTestObjects()
        {
            HideAllItems();
            currentViewType = ViewType.Objects;
            ETC_TestingObjects.SetActive(true);
            ViewScrollRect.content = ETC_TestingObjects.transform as RectTransform;
            if (loadObjectsCR != null)
            {
                StopCoroutine(loadObjectsCR);
            }
            loadObjectsCR = StartCoroutine(LoadTestObjects());
        }

        /// <summary>
        /// A missing object sends the view back to the full object list; otherwise old rows are
        /// removed, scripts are gathered afresh from the object, and one row per script is added
        /// each frame.
        /// </summary>
        private IEnumerator LoadScriptItems(UnityEngine.Object currTestGameObject)
        {
            if (currTestGameObject == null)
            {
                RefreshFull();
                yield return null;
            }
            else
            {
                UpdateUIHeaderInfo(ViewType.Scripts);
                UnloadScriptItems();
                UnloadFieldItems();
                scripts.Clear();
                // The argument is currObject, which is only set from GameObject rows, so the cast
                // yields the GameObject.
                GetAllScripts(currTestGameObject as GameObject);

                for (int i = 0; i < scripts.Count; i++)
                {
                    // Rows are labelled by type name only, so two components of the same type show
                    // the same label.
                    GameObject item = CreateETLI(ETC_Scripts, scripts[i].GetType().Name, VELTEREL_ET_ListItem.LI_Type.Script, scripts[i]);
                    scriptItemsList.Add(item);
                    yield return null;
                }

                if (scripts.Count == 0)
                {
                    CurrentShowingText.text = "<color=red>No Scripts!</color>";
                }
            }
            loadScriptsCR = null;
        }

        private void UnloadScriptItems()
        {
            for (int i = 0; i < scriptItemsList.Count; i++)
            {
                Destroy(scriptItemsList[i]);
            }
            scriptItemsList.Clear();
        }

        private void HideScriptItems()
        {
            ETC_Scripts.SetActive(false);
        }

        private void ShowAndLoadScriptItems()
        {
            HideAllItems();
            currentViewType = ViewType.Scripts;
            ETC_Scripts.SetActive(true);
            ViewScrollRect.content = ETC_Scripts.transform as RectTransform;
            if (loadScriptsCR != null)
            {
                StopCoroutine(loadScriptsCR);
            }
            loadScriptsCR = StartCoroutine(LoadScriptItems(currObject));
        }

        /// <summary>
        /// The parameter hides the currScript field; ShowAndLoadFieldItems passes the field in. A
        /// missing script falls back to the script list.
        /// </summary>
        private IEnumerator LoadFieldItems(UnityEngine.Object currScript)
        {
            if (currScript == null)
            {
                ShowAndLoadScriptItems();
                yield return null;
            }
            else
            {
                UpdateUIHeaderInfo(ViewType.Fields);
                UnloadFieldItems();
                fields.Clear();
                GetFields(currScript);

                for (int i = 0; i < fields.Count; i++)
                {
                    // Sorts by the current value, so a field declared as object that holds an int
                    // counts as Int; a null value returns Unsupported and also shows an error
                    // message, once for each null field.
                    var ft = GetFieldType(fields[i].GetValue(currScript));
                    string fname;
                    if (ft == FieldType.Unsupported)
                    {
                        // Unsupported fields are still listed, only with their name in red.
                        fname = "<color=red>" + fields[i].Name + "</color>";
                    }
                    else
                    {
                        fname = fields[i].Name;
                    }
                    // Field rows carry no Unity object, only the FieldInfo, which fieldItemClicked
                    // hands back.
                    GameObject item = CreateETLI(ETC_Fields, fname, VELTEREL_ET_ListItem.LI_Type.Field, null, fields[i]);
                    fieldItemsList.Add(item);
                    yield return null;
                }

                if (fields.Count == 0)
                {
                    CurrentShowingText.text = "<color=red>No Fields!</color>";
                }
            }
            loadFieldsCR = null;
        }

        private void UnloadFieldItems()
        {
            for (int i = 0; i < fieldItemsList.Count; i++)
            {
                Destroy(fieldItemsList[i]);
            }
            fieldItemsList.Clear();
        }

        private void HideFieldItems()
        {
            ETC_Fields.SetActive(false);
        }

        /// <summary>
        /// Same pattern as the other ShowAndLoad methods, loading the fields of currScript.
        /// </summary>
        private void ShowAndLoadFieldItems()
        {
            HideAllItems();
            currentViewType = ViewType.Fields;
            ETC_Fields.SetActive(true);
            ViewScrollRect.content = ETC_Fields.transform as RectTransform;
            if (loadFieldsCR != null)
            {
                StopCoroutine(loadFieldsCR);
            }
            loadFieldsCR = StartCoroutine(LoadFieldItems(currScript));
        }
        #endregion

        #region Type and Path Methods
        //Primitive Types

        // C# Data types
        //BYTE ----- SBYTE ---  CHAR ---  INT  ---  FLOAT  ---  DOUBLE --- STRING --- BOOL ---
        public enum FieldType { Byte, SByte, Char, Int, Float, Double, String, Bool, List, Array, Dictionary, Vector3, Vector2, GameObject, Color, Enum, CustomClass, Unsupported };

        /// <summary>
        /// The three drill-down levels shown in the one scroll view.
        /// </summary>
        private enum ViewType { Objects, Scripts, Fields };

        /// <summary>
        /// Sorts a value by its runtime type, and the order of checks matters. Bool, exact
        /// List&lt;T&gt;, exact Dictionary&lt;K,V&gt; and arrays come first, then exact primitives,
        /// Unity structs, GameObject and enums. Anything left becomes CustomClass if it is an
        /// unsealed class or any struct, and Unsupported if it is a sealed class. Example: a long,
        /// a Quaternion or a subclass of List&lt;T&gt; all reach the last branch and become
        /// CustomClass.
        /// </summary>
        public FieldType GetFieldType(System.Object val)
        {
            if (val == null)
            {
                // This message is a side effect of every null value passed in, including during
                // list loading.
                DisplayMessage("Null Value, Unsupported!", VELTEREL_ET_Message.MessageType.Error, CurrentShowingText.transform as RectTransform, 1);
                return FieldType.Unsupported;
            }
            if (val is bool)
            {
                return FieldType.Bool;
            }
            // Only the generic List<> definition itself matches; other IList types fall through to
            // the later checks.
            if (val is System.Collections.IList && val.GetType().IsGenericType && val.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                return FieldType.List;
            }
            if (val is System.Collections.IDictionary && val.GetType().IsGenericType && val.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return FieldType.Dictionary;
            }
            if (val.GetType().IsArray)
            {
                return FieldType.Array;
            }
            if (val.GetType() == typeof(int))
            {
                return FieldType.Int;
            }
            if (val.GetType() == typeof(float))
            {
                return FieldType.Float;
            }
            if (val.GetType() == typeof(double))
            {
                return FieldType.Double;
            }
            // Strings are sealed classes, so this exact check must come before the sealed-class
            // test below, which would mark them Unsupported.
            if (val.GetType() == typeof(string))
            {
                return FieldType.String;
            }
            if (val.GetType() == typeof(Vector3))
            {
                return FieldType.Vector3;
            }
            if (val.GetType() == typeof(Vector2))
            {
                return FieldType.Vector2;
            }
            if (val.GetType() == typeof(GameObject))
            {
                return FieldType.GameObject;
            }
            if (val.GetType() == typeof(byte))
            {
                return FieldType.Byte;
            }
            if (val.GetType() == typeof(sbyte))
            {
                return FieldType.SByte;
            }
            if (val.GetType() == typeof(char))
            {
                return FieldType.Char;
            }
            if (val.GetType() == typeof(Color))
            {
                return FieldType.Color;
            }
            if (val.GetType().IsEnum)
            {
                return FieldType.Enum;
            }
            // Enums have already returned above, so every struct reaching this branch is a
            // non-enum value type.
            if (val.GetType().IsClass || (val.GetType().IsValueType && !val.GetType().IsEnum))
            {
                Type type = val.GetType();
                if (type.IsClass)
                {
                    if (!type.IsSealed)
                    {
                        return FieldType.CustomClass;
                    }
                    else
                    {
                        return FieldType.Unsupported;
                    }
                }
                else
                {
                    return FieldType.CustomClass;
                }
            }

            return FieldType.Unsupported;
        }

        /// <summary>
        /// Public entry for opening nested values with a caller-supplied path and owning object.
        /// Only lists, arrays, dictionaries and custom classes open a window; Unsupported shows an
        /// error and every other type does nothing.
        /// </summary>
        public void OpenNestedFieldWindow(FieldInfo finfo, object val, string fieldName, string path, UnityEngine.Object dataObj, FieldType ftype)
        {
            switch (ftype)
            {
                case FieldType.List:
                    CreateListFieldWindow(finfo, val, fieldName, path, dataObj, ftype);
                    break;
                case FieldType.Array:
                    CreateListFieldWindow(finfo, val, fieldName, path, dataObj, ftype);
                    break;
                case FieldType.Dictionary:
                    CreateDictFieldWindow(finfo, val, fieldName, path, dataObj, ftype);
                    break;
                case FieldType.CustomClass:
                    CreateCustomClassFieldWindow(finfo, val, fieldName, path, dataObj, ftype);
                    break;
                case FieldType.Unsupported:
                    DisplayMessage("Unsupported Type", VELTEREL_ET_Message.MessageType.Error, CurrentShowingText.transform as RectTransform, 1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the window for a top-level field of currScript with the path "object &gt; script".
        /// GameObject and Enum values open read-only, Vector2 and Vector3 share one prefab, and
        /// every other primitive (Int, Float, Double, String, Byte, SByte, Char) falls to the
        /// editable default.
        /// </summary>
        private void OpenFieldInfoWindow(FieldInfo finfo, FieldType ftype)
        {
            MemberInfo mInfo = finfo;
            switch (ftype)
            {
                case FieldType.List:
                    // Collection and class windows get the current value, the field name, the path
                    // and currScript as the owning object.
                    CreateListFieldWindow(finfo, finfo.GetValue(currScript), mInfo.Name, currObject.name + pathSep + currScript.GetType().Name, currScript, ftype);
                    break;
                case FieldType.Array:
                    CreateListFieldWindow(finfo, finfo.GetValue(currScript), mInfo.Name, currObject.name + pathSep + currScript.GetType().Name, currScript, ftype);
                    break;
                case FieldType.Dictionary:
                    CreateDictFieldWindow(finfo, finfo.GetValue(currScript), mInfo.Name, currObject.name + pathSep + currScript.GetType().Name, currScript, ftype);
                    break;
                case FieldType.CustomClass:
                    CreateCustomClassFieldWindow(finfo, finfo.GetValue(currScript), mInfo.Name, currObject.name + pathSep + currScript.GetType().Name, currScript, ftype);
                    break;
                case FieldType.Vector3:
                    CreateVectorFieldInfoWindow(finfo, ftype);
                    break;
                case FieldType.Vector2:
                    CreateVectorFieldInfoWindow(finfo, ftype);
                    break;
                case FieldType.Color:
                    CreateColorFieldInfoWindow(finfo, ftype);
                    break;
                case FieldType.GameObject:
                    CreatePrimitiveFieldInfoWindow(finfo, ftype, false);
                    break;
                case FieldType.Enum:
                    CreatePrimitiveFieldInfoWindow(finfo, ftype, false);
                    break;
                case FieldType.Bool:
                    CreateBoolFieldInfoWindow(finfo, ftype);
                    break;
                case FieldType.Unsupported:
                    DisplayMessage("Unsupported Type", VELTEREL_ET_Message.MessageType.Error, CurrentShowingText.transform as RectTransform, 1);
                    break;
                default:
                    CreatePrimitiveFieldInfoWindow(finfo, ftype);
                    break;
            }
        }

        /// <summary>
        /// The window windows created here and below are parented to this GameObject. SetParent
        /// keeps world scale by default, so local scale is reset to one to undo any scaling from
        /// the parent.
        /// </summary>
        private void CreatePrimitiveFieldInfoWindow(FieldInfo finfo, FieldType fType, bool isEditable = true)
        {
            GameObject PF = Instantiate(ET_PrimitiveFieldPrefab);
            PF.transform.SetParent(this.gameObject.transform);
            PF.transform.localScale = Vector3.one;

            PF.GetComponent<VELTEREL_ET_PrimitiveField>().Initialize(finfo, currObject.name + pathSep + currScript.GetType().Name, fType, currScript, isEditable);
        }

        private void CreateBoolFieldInfoWindow(FieldInfo finfo, FieldType fType, bool isEditable = true)
        {
            GameObject BF = Instantiate(ET_BoolField);
            BF.transform.SetParent(this.gameObject.transform);
            BF.transform.localScale = Vector3.one;

            BF.GetComponent<VELTEREL_ET_BoolField>().Initialize(finfo, currObject.name + pathSep + currScript.GetType().Name, fType, currScript, isEditable);
        }

        private void CreateVectorFieldInfoWindow(FieldInfo finfo, FieldType fType)
        {
            GameObject VF = Instantiate(ET_VectorFieldPrefab);
            VF.transform.SetParent(this.gameObject.transform);
            VF.transform.localScale = Vector3.one;

            VF.GetComponent<VELTEREL_ET_VectorField>().Initialize(finfo, currObject.name + pathSep + currScript.GetType().Name, fType, currScript);
        }

        private void CreateColorFieldInfoWindow(FieldInfo finfo, FieldType fType, bool isEditable = true)
        {
            GameObject CF = Instantiate(ET_ColorFieldPrefab);
            CF.transform.SetParent(this.gameObject.transform);
            CF.transform.localScale = Vector3.one;

            CF.GetComponent<VELTEREL_ET_ColorField>().Initialize(finfo, currObject.name + pathSep + currScript.GetType().Name, fType, currScript,isEditable);
        }

        private void CreateListFieldWindow(FieldInfo finfo, System.Object listObj, string fieldName, string path, UnityEngine.Object dataObj, FieldType ftype)
        {
            GameObject LF = Instantiate(ET_ListFieldPrefab);
            LF.transform.SetParent(this.gameObject.transform);
            LF.transform.localScale = Vector3.one;
            LF.GetComponent<VELTEREL_ET_ListField>().Initialize(finfo, listObj, fieldName, path, dataObj, ftype);
        }

        private void CreateDictFieldWindow(FieldInfo finfo, System.Object dictObj, string fieldName, string path, UnityEngine.Object dataObj, FieldType ftype)
        {
            GameObject DF = Instantiate(ET_DictFieldPrefab);
            DF.transform.SetParent(this.gameObject.transform);
            DF.transform.localScale = Vector3.one;
            DF.GetComponent<VELTEREL_ET_DictField>().Initialize(finfo, dictObj, fieldName, path, dataObj, ftype);
        }

        private void CreateCustomClassFieldWindow(FieldInfo finfo, System.Object classObj, string fieldName, string path, UnityEngine.Object dataObj, FieldType ftype)
        {
            GameObject CF = Instantiate(ET_CustClassFieldPrefab);
            CF.transform.SetParent(this.gameObject.transform);
            CF.transform.localScale = Vector3.one;
            CF.GetComponent<VELTEREL_ET_CustClassField>().Initialize(finfo, classObj, fieldName, path, dataObj, ftype);
        }
        #endregion

        #region ETLI Methods
        /// <summary>
        /// Creates a row under the given container; fieldInfo is set only for field rows, and obj
        /// only for object and script rows.
        /// </summary>
        private GameObject CreateETLI(GameObject parent, string name, VELTEREL_ET_ListItem.LI_Type type, UnityEngine.Object obj, FieldInfo fieldInfo = null)
        {
            GameObject LI = Instantiate(ET_LI_Prefab);
            LI.transform.SetParent(parent.transform);
            LI.transform.localScale = Vector3.one;
            LI.GetComponent<VELTEREL_ET_ListItem>().Initialize(name, type, obj, fieldInfo);

            return LI;
        }
        #endregion

        #region View methods
        //Hide Content
        void HideAllItems()
        {
            // All three containers are hidden first so that only the one about to be shown stays
            // active.
            HideTestObjects();
            HideScriptItems();
            HideFieldItems();
        }

        #region path and header methods
        /// <summary>
        /// Sets the header text and rebuilds the breadcrumb: no button for Objects, the object for
        /// Scripts, and the object then the script for Fields. It reads currObject and currScript,
        /// so the loaders call it only after checking their argument.
        /// </summary>
        private void UpdateUIHeaderInfo(ViewType viewType)
        {
            switch (viewType)
            {
                case ViewType.Objects:
                    UpdateCurrentShowingText(strTestObjects);
                    ClearPath();
                    break;
                case ViewType.Scripts:
                    UpdateCurrentShowingText(strScripts);
                    ClearPath();
                    UpdatePath(currObject.name, currObject, VELTEREL_ET_ListItem.LI_Type.GameObject);
                    break;
                case ViewType.Fields:
                    UpdateCurrentShowingText(strFields);
                    ClearPath();
                    UpdatePath(currObject.name, currObject, VELTEREL_ET_ListItem.LI_Type.GameObject);
                    UpdatePath(currScript.GetType().Name, currScript, VELTEREL_ET_ListItem.LI_Type.Script);
                    break;
            }
        }

        private void UpdateCurrentShowingText(string str)
        {
            CurrentShowingText.text = str;
        }

        /// <summary>
        /// Adds one breadcrumb button that carries the object and row type, and records it so
        /// ClearPath can destroy it.
        /// </summary>
        private GameObject UpdatePath(string name, UnityEngine.Object dataObj, VELTEREL_ET_ListItem.LI_Type type)
        {
            GameObject PathButton = Instantiate(ET_PathButPrefab);
            PathButton.transform.SetParent(ET_PathContainer.transform);
            PathButton.transform.localScale = Vector3.one;
            PathButton.GetComponent<VELTEREL_ET_PathButton>().Initialize(name, dataObj, type);
            AddPathItem(PathButton);
            return PathButton;
        }

        private void AddPathItem(GameObject pathItem)
        {
            pathItemsList.Add(pathItem);
        }

        /// <summary>
        /// Destroys every breadcrumb button so each view starts its path from nothing.
        /// </summary>
        private void ClearPath()
        {
            for (int i = 0; i < pathItemsList.Count; i++)
            {
                Destroy(pathItemsList[i]);
            }
            pathItemsList.Clear();
        }
        #endregion
        #endregion

        #region UI Methods
        /// <summary>
        /// Always returns to the object list, keeping currObject and currScript unchanged.
        /// </summary>
        public void HomeButton()
        {
            ShowAndLoadTestObjects();
        }

        /// <summary>
        /// Reloads whatever view is showing, with the fallbacks of RefreshCurrentView.
        /// </summary>
        public void RefreshButton()
        {
            RefreshCurrentView();
        }

        /// <summary>
        /// Toggles between the two layouts based on isMiniView.
        /// </summary>
        public void SwitchViews()
        {
            if (isMiniView)
            {
                SwitchToNormalView();
            }
            else
            {
                SwitchToMiniView();
            }
        }

        public void SwitchToMiniView()
        {
            isMiniView = true;
            MaximizedView.SetActive(false);
            MiniView.SetActive(true);
        }

        public void SwitchToNormalView()
        {
            isMiniView = false;
            MaximizedView.SetActive(true);
            MiniView.SetActive(false);
        }

        #region Move Window
        /// <summary>
        /// Each call starts a new FollowPointer coroutine; it runs until OnMoveEnd clears isMoving,
        /// so a start must be paired with an end.
        /// </summary>
        public void OnMoveStart()
        {
            isMoving = true;
            StartCoroutine(FollowPointer());
        }

        public void OnMoveEnd()
        {
            isMoving = false;
        }

        private IEnumerator FollowPointer()
        {
            while (isMoving)
            {
                // Places MainContainer's pivot at the mouse screen position each frame, so the
                // panel moves by its pivot rather than by the point where it was grabbed.
                rt.position = Input.mousePosition;
                yield return null;
            }
        }
        #endregion

        #region Messages
        /// <summary>
        /// The rt parameter hides the rt field; the message appears at the position of the given
        /// transform, and the callers in this class pass one second instead of the default three.
        /// </summary>
        public void DisplayMessage(string msg, VELTEREL_ET_Message.MessageType type, RectTransform rt, float time = 3)
        {
            GameObject MES = Instantiate(ET_MessagePrefab);
            VELTEREL_ET_Message RET_MES = MES.GetComponent<VELTEREL_ET_Message>();
            RET_MES.Initialize(msg, this.gameObject, rt.position, type, time);
        }
        #endregion
        #endregion
    }
}
