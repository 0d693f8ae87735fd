/*
 * Base class for windows that show one reflected field of a component. It keeps an edit-mode flag
 * that makes the ValueFields input boxes interactive or not, and swaps the edit/save button
 * between its original look and a green check mark. The original colour and sprite are remembered
 * on the first switch so they can be restored. A never-ending coroutine closes the window with a
 * warning once the target object, its FieldInfo or the field's value is null. Subclasses assign
 * _scriptInstance and _fieldInfo before starting that check.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;


namespace SolveTia {
   //Parent class for the field
   public class VELTEREL_ET_Field : VELTEREL_ET_Window {
      [Header("Mandatory Field Props")]
      public Text PathText;
      public Text NameText;
      public Text TypeText;

      [Header("Optional Field Props")]
      public GameObject CancelEditButton;
      public Button EditSaveButton;
      public Image EditSaveButtonImage;
      public Image EditSaveImage;
      public Sprite CheckMarkSprite;
      public Text MiniName;
      public List<InputField> ValueFields;

      /// <summary>
      /// True between EnableEditMode and DisableEditMode; subclasses read it, for example to pause
      /// refreshing the shown value while the user types.
      /// </summary>
      protected bool inEditMode;
      protected FieldInfo _fieldInfo;
      protected VELTEREL_EasyTesting.FieldType _fieldType;
      protected UnityEngine.Object _scriptInstance;
      public bool isEditable = true;

      private Color defBGCol;
      private Sprite defEditSprite;

      /// <summary>
      /// Does nothing when isEditable is false, so a read-only field never enters edit mode;
      /// defaults are captured before the button is recoloured.
      /// </summary>
      public virtual void EnableEditMode() {
         CheckDefaults();
         if (isEditable) {
            inEditMode = true;
            for (int i = 0; i < ValueFields.Count; i++) {
               ValueFields[i].interactable = true;
            }
            if (CancelEditButton != null)
               CancelEditButton.SetActive(true);
            ChangeToSaveButton();
         }
      }

      /// <summary>
      /// Unlike EnableEditMode this ignores isEditable, so it can always be called to put the
      /// window back into view mode.
      /// </summary>
      public virtual void DisableEditMode() {
         inEditMode = false;
         for (int i = 0; i < ValueFields.Count; i++) {
            ValueFields[i].interactable = false;
         }
         if (CancelEditButton != null)
            CancelEditButton.SetActive(false);
         RevertToEditButton();
      }

      private void CheckDefaults() {
         if (EditSaveButtonImage != null) {
            // The default Color, with all components zero, marks "not captured yet", so the
            // button's colour is recorded only on the first call that finds it unset.
            if (defBGCol == default(Color)) {
               defBGCol = EditSaveButtonImage.color;
            }
         }

         if (EditSaveImage != null) {
            if (defEditSprite == null) {
               defEditSprite = EditSaveImage.sprite;
            }
         }
      }

      private void ChangeToSaveButton() {
         if (CheckMarkSprite != null)
            EditSaveImage.sprite = CheckMarkSprite;

         EditSaveButtonImage.color = Color.green;
      }

      private void RevertToEditButton() {
         if (EditSaveButtonImage != null) {
            if (defBGCol != default(Color)) {
               EditSaveButtonImage.color = defBGCol;
            }
         }

         if (EditSaveImage != null) {
            if (defEditSprite != null) {
               EditSaveImage.sprite = defEditSprite;
            }
         }
      }

      //cancel button click
      public void CancelEdit() {
         DisableEditMode();
      }


      //if field doesn't exist/ or got destroyed
      private void CloseWithMessage() {
         VELTEREL_EasyTesting.Instance.DisplayMessage("Field no longer exists!", VELTEREL_ET_Message.MessageType.Warning,
               (RectTransform)transform, 3);
         CloseWindow();
      }

      private void CheckIfExists() {
         //if script was destroyed or is null
         if (_scriptInstance == null) {
            CloseWithMessage();
            return;
         }
         //since _fieldInfo is null, which shouldnt be anyways
         if (_fieldInfo == null) {
            CloseWithMessage();
            return;
         }

         //if value is null
         if (_fieldInfo.GetValue(_scriptInstance) == null) {
            // A field whose value becomes null, for example a list reassigned to null, also closes
            // the window.
            CloseWithMessage();
         }
      }

      //used to start a coroutine that constantly check for field's existence
      public void StartFieldExistenceCheck() {
         StartCoroutine(AutoCheckForFieldExistence());
      }

      //used to constantly check if the filed still exists(in case variable is destroyed)
      private IEnumerator AutoCheckForFieldExistence() {
         while (true) {
            // Yielding before the first check lets the caller finish its setup this frame; the
            // loop runs until this component's coroutines are stopped, as the list and dictionary
            // refresh methods do.
            yield return null;
            CheckIfExists();
         }
      }
   }
}
