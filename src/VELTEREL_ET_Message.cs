/*
 * Short-lived popup: Initialize sets the text, parents it under the given object, places it at the
 * given position, colours it by type and starts a timer that destroys it after the given number of
 * seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VELTEREL_ET_Message : MonoBehaviour {
   public Text MessageText;
   public Image BG;

   private Color defColor;
   private RectTransform rt;
   private float lifeTime = 3;

   public enum MessageType {
      Error,
      Warning,
      Success
   }

   public void Initialize(string msg, GameObject parent, Vector2 pos, MessageType type, float time) {
      rt = (RectTransform)transform;

      MessageText.text = msg;

      gameObject.transform.SetParent(parent.transform);
      transform.localScale = Vector3.one;
      // This sets the RectTransform's world position, so pos is not relative to the new parent.
      rt.position = pos;
      this.lifeTime = time;

      DecideBGColorBasedOnType(type);
      StartCoroutine(AutoDie());
   }

   private void DecideBGColorBasedOnType(MessageType type) {
      switch (type) {
         case MessageType.Error:
            BG.color = Color.red;
            // Only errors change the text colour; warnings and successes keep the prefab's text
            // colour.
            MessageText.color = Color.white;
            break;
         case MessageType.Warning:
            BG.color = Color.yellow;
            break;
         case MessageType.Success:
            BG.color = Color.green;
            break;
         default:
            break;
      }
   }

   private IEnumerator AutoDie() {
      yield return new WaitForSeconds(lifeTime);

      Destroy(gameObject);
   }
}
