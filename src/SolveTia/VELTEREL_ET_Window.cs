/*
 * Base for a draggable window that places itself near the previously opened window, toggles
 * between a mini and a maximized view, and keeps a pool of reusable child objects. Start reads and
 * then updates the last-opened position held on the singleton, so each new window lands near the
 * one before. OnMoveStart and OnMoveEnd bracket a drag during which a coroutine pins the window to
 * the mouse each frame. ReturnItemToPool and GetItemFromPool share poolItems, keyed by tag and
 * then by object name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolveTia
{
    public class VELTEREL_ET_Window : MonoBehaviour {
        [Header("Mandatory Window Props")]
        public GameObject MainContainer;

        public GameObject MiniView;

        public GameObject MaximizedView;

        public GameObject PoolTransform;

        /// <summary>
        /// Maps tag, then object name with "(Clone)" removed, to inactive instances; each list is
        /// used as a stack from its end.
        /// </summary>
        Dictionary<string, Dictionary<string, List<GameObject>>> poolItems = new Dictionary<string, Dictionary<string, List<GameObject>>>();

        bool isMoving = false;
        bool isMiniView = false;

        RectTransform rt;

        void Start(){
            rt = (RectTransform)transform;
            Vector2 lastPos = VELTEREL_Singleton<VELTEREL_EasyTesting>.Instance.lastOpenedPosition;
            // A zero or off-screen stored position falls back to the screen centre, e.g. a
            // 1920x1080 screen gives (960, 540).
            if(lastPos == Vector2.zero || lastPos.x > Screen.width || lastPos.x < 0 || lastPos.y > Screen.height || lastPos.y < 0){
                VELTEREL_Singleton<VELTEREL_EasyTesting>.Instance.lastOpenedPosition = new Vector2(Screen.width/2, Screen.height/2);
                rt.position = VELTEREL_Singleton<VELTEREL_EasyTesting>.Instance.lastOpenedPosition;
            }else{
                // Otherwise offsets the last position by Random.Range(-50, 50), whose integer
                // upper bound is exclusive, so (400, 300) becomes a point from (350, 250) to (449,
                // 349).
                rt.position = GetNewWindowPos();
            }
            VELTEREL_Singleton<VELTEREL_EasyTesting>.Instance.lastOpenedPosition = rt.position;
        }

        Vector2 GetNewWindowPos(){
            return new Vector2(VELTEREL_Singleton<VELTEREL_EasyTesting>.Instance.lastOpenedPosition.x + UnityEngine.Random.Range(-50, 50),
                               VELTEREL_Singleton<VELTEREL_EasyTesting>.Instance.lastOpenedPosition.y + UnityEngine.Random.Range(-50, 50));
        }

        virtual public void SwitchViews(){
            if (isMiniView) {
                SwitchToNormalView ();
            } else {
                SwitchToMiniView ();
            }
        }

        virtual public void SwitchToMiniView(){
            isMiniView = true;
            MaximizedView.SetActive (false);
            MiniView.SetActive (true);
        }

        virtual public void SwitchToNormalView(){
            isMiniView = false;
            MaximizedView.SetActive (true);
            MiniView.SetActive (false);
        }

        public void OnMoveStart (){
            isMoving = true;
            // Covers OnMoveStart being called before Start has cached rt.
            if (rt == null) {
                rt = (RectTransform)this.transform;
            }
            StartCoroutine (FollowPointer ());
        }

        public void OnMoveEnd (){
            isMoving = false;
        }

        IEnumerator FollowPointer(){
            while (isMoving) {
                rt.position = Input.mousePosition;
                yield return null;
            }
        }

        //called from close button event
        public void CloseWindow(){
            Destroy (this.gameObject);
        }

		//instead of destroying item returning it to the pool
		public void ReturnItemToPool(GameObject go){
            // A copy named "Item(Clone)" is stored under "Item", so it matches the plain name
            // passed to GetItemFromPool.
            StripCloneFromObjectName(go);
			if (!poolItems.ContainsKey (go.tag)) {
				poolItems.Add (go.tag, new Dictionary<string, List<GameObject>> ());
			}
			if (!poolItems [go.tag].ContainsKey (go.name)) {
				poolItems [go.tag].Add (go.name, new List<GameObject> ());
			}
			// Keeps an object returned twice from sitting in the list twice and being handed out
			// twice.
			if (!poolItems [go.tag] [go.name].Contains (go)) {
				poolItems [go.tag] [go.name].Add (go);
			}

            //resetting item to default values
			Component[] allReset = go.GetComponentsInChildren (typeof(IReset));
			foreach (IReset c in allReset) {
				c.ResetToDefaults ();
			}

			go.SetActive (false);
			go.transform.SetParent (PoolTransform.transform);
		}

        //pooling
		public GameObject GetItemFromPool(string tag, string itemName){
			GameObject newItem = null;

			if (poolItems.ContainsKey (tag) && poolItems [tag].ContainsKey (itemName) && poolItems[tag][itemName].Count > 0) {
				// Takes the most recently returned item; it is reactivated but stays under
				// PoolTransform, so the caller has to reparent it. A null result means nothing is
				// pooled under that tag and name.
				newItem = poolItems [tag] [itemName] [poolItems [tag] [itemName].Count - 1];
				poolItems [tag] [itemName].RemoveAt (poolItems [tag] [itemName].Count - 1);
				newItem.SetActive (true);
				return newItem;
			} else {
				return newItem;
			}
		}

        void StripCloneFromObjectName(GameObject go){
            go.name = go.name.Replace("(Clone)",string.Empty);
        }
    }
}
