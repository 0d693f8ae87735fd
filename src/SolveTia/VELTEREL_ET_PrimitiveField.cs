/*
 * Shows and edits one scalar field of a component through reflection. Initialize fills the labels,
 * starts in view mode (hiding the edit buttons when editing is not allowed), sets the input box's
 * content type and length, then starts the existence check and a loop that rereads the field every
 * UpdateRate seconds. EditSaveClick toggles: the first click enters edit mode, which pauses the
 * loop so typing is not overwritten; the second leaves edit mode, parses the text with CastValue
 * and writes it back with FieldInfo.SetValue, showing an error beside the box if that fails.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;



namespace SolveTia {
   public class VELTEREL_ET_PrimitiveField : VELTEREL_ET_Field {
      public Text MiniValue;
      /// <summary>
      /// Latest text read from the field, shared by the input box and the minimised view.
      /// </summary>
      protected string buffer;

      /// <summary>
      /// Parsed input that EditSaveClick writes to the field; set by CastValue.
      /// </summary>
      protected object _customValue;

      public virtual void Initialize(FieldInfo fieldInfo, string path, VELTEREL_EasyTesting.FieldType fieldType,
         UnityEngine.Object dataObj, bool canEdit) {
         _fieldInfo = fieldInfo;
         _fieldType = fieldType;
         _scriptInstance = dataObj;
         isEditable = canEdit;

         //use reflection to find name, data type and path
         NameText.text = fieldInfo.Name;
         MiniName.text = fieldInfo.Name;
         // Shows the tool's kind followed by the CLR type, for example Int(System.Int32).
         TypeText.text = fieldType.ToString() + "(" + _fieldInfo.FieldType + ")";
         PathText.text = path;

         // Starting in view mode keeps the inputs non-interactive until the edit button is
         // pressed.
         DisableEditMode();

         if (!isEditable)
            MakeItReadOnly();

         StartFieldExistenceCheck();
         DecideContentType();
         StartCoroutine(AutoUpdateValue());
      }

      //set the content type of the input field
      private void DecideContentType() {
         switch (_fieldType) {
            case VELTEREL_EasyTesting.FieldType.Int:
               ValueFields[0].contentType = InputField.ContentType.IntegerNumber;
               // A characterLimit of 0 means no limit in Unity's InputField.
               ValueFields[0].characterLimit = 0;
               break;
            case VELTEREL_EasyTesting.FieldType.Float:
               ValueFields[0].contentType = InputField.ContentType.DecimalNumber;
               ValueFields[0].characterLimit = 0;
               break;
            case VELTEREL_EasyTesting.FieldType.Double:
               ValueFields[0].contentType = InputField.ContentType.DecimalNumber;
               ValueFields[0].characterLimit = 0;
               break;
            case VELTEREL_EasyTesting.FieldType.String:
               ValueFields[0].contentType = InputField.ContentType.Standard;
               ValueFields[0].characterLimit = 0;
               break;
            case VELTEREL_EasyTesting.FieldType.Char:
               ValueFields[0].contentType = InputField.ContentType.Standard;
               // Char input is limited to one character, the one CastValue reads.
               ValueFields[0].characterLimit = 1;
               break;
            case VELTEREL_EasyTesting.FieldType.Byte:
               ValueFields[0].contentType = InputField.ContentType.IntegerNumber;
               // Three characters fit the largest byte, 255; a number like 999 still passes here
               // and fails in Byte.Parse with an overflow.
               ValueFields[0].characterLimit = 3;
               break;
            case VELTEREL_EasyTesting.FieldType.SByte:
               ValueFields[0].contentType = InputField.ContentType.IntegerNumber;
               // Four characters leave room for the minus sign of -128.
               ValueFields[0].characterLimit = 4;
               break;
            default:
               ValueFields[0].contentType = InputField.ContentType.Standard;
               ValueFields[0].characterLimit = 0;
               break;
         }
      }

      //automatically update the values
      protected virtual IEnumerator AutoUpdateValue() {
         while (true) {
            // While editing, the loop only waits a frame at a time, so after saving the field is
            // reread on the next frame rather than after a full UpdateRate delay.
            if (!inEditMode) {
               UpdateCurrentValue();
               yield return new WaitForSeconds(VELTEREL_EasyTesting.UpdateRate);
            }
            else
               yield return null;
         }
      }

      //decide method to get value
      protected virtual void UpdateCurrentValue() {
         //game object needs special care
         if (_fieldType == VELTEREL_EasyTesting.FieldType.GameObject) {
            GameObject go = (GameObject)_fieldInfo.GetValue(_scriptInstance);
            // A missing or destroyed GameObject shows as "null", as Unity prints one.
            buffer = go != null ? go.name : "null";
         }
         else
            buffer = _fieldInfo.GetValue(_scriptInstance)?.ToString() ?? string.Empty;

         // For a null value that is not a GameObject, buffer is empty here, so the box shows
         // nothing.
         ValueFields[0].text = buffer;
         MiniValue.text = buffer;
      }


      //cast the value to it's actuat type
      protected virtual void CastValue() {
         switch (_fieldType) {
            case VELTEREL_EasyTesting.FieldType.Byte:
               // Parse throws FormatException for empty or non-numeric text and OverflowException
               // outside the type's range; EditSaveClick catches both.
               _customValue = System.Byte.Parse(ValueFields[0].text);

               break;
            case VELTEREL_EasyTesting.FieldType.SByte:
               _customValue = System.SByte.Parse(ValueFields[0].text);
               break;
            case VELTEREL_EasyTesting.FieldType.Int:
               _customValue = System.Int32.Parse(ValueFields[0].text);
               break;
            case VELTEREL_EasyTesting.FieldType.Float:
               _customValue = System.Single.Parse(ValueFields[0].text);
               break;
            case VELTEREL_EasyTesting.FieldType.Double:
               _customValue = System.Double.Parse(ValueFields[0].text);
               break;
            case VELTEREL_EasyTesting.FieldType.String:
               _customValue = ValueFields[0].text;
               break;
            case VELTEREL_EasyTesting.FieldType.Char:
               // Empty text throws IndexOutOfRangeException here, which EditSaveClick reports as
               // invalid input.
               _customValue = ValueFields[0].text[0];
               break;
            default:
               break;
         }
      }

      //overriding switch view to close edit mode, if opened
      public override void SwitchViews() {
         base.SwitchViews();
         DisableEditMode();
      }


      //disbaling edit button and edit text it button isn't assigned
      protected void MakeItReadOnly() {
         // Hiding both buttons leaves no way to reach EnableEditMode from the UI; EnableEditMode
         // also checks isEditable.
         if (CancelEditButton != null)
            CancelEditButton.SetActive(false);

         if(EditSaveButton != null)
            EditSaveButton.gameObject.SetActive(false);
      }

      //on edit save button click
      public virtual void EditSaveClick() {
         //if not in edit mode, then enter edit mode
         if (!inEditMode)
            EnableEditMode();
         //if in edit mode, then save the value and switch back to viewing mode
         else {
            // Edit mode is left before parsing, so a failed save also returns to view mode and the
            // next refresh replaces the rejected text with the field's real value.
            DisableEditMode();
            try {
               //cast into respective type
               CastValue();

               //set the value
               _fieldInfo.SetValue(_scriptInstance, _customValue);
            }
            catch (System.OverflowException) {
               // Overflow is caught before the general handler so the message can name the range;
               // typing 300 into a Byte field reports "between 0 and 255".
               switch (_fieldType) {
                  case VELTEREL_EasyTesting.FieldType.Byte:
                     VELTEREL_EasyTesting.Instance.DisplayMessage("Please enter value between " + byte.MinValue + " and " + byte.MaxValue, VELTEREL_ET_Message.MessageType.Error, (RectTransform)ValueFields[0].transform, 3);

                     break;
                  case VELTEREL_EasyTesting.FieldType.SByte:
                     VELTEREL_EasyTesting.Instance.DisplayMessage("Please enter value between " + SByte.MinValue + " and " + SByte.MaxValue, VELTEREL_ET_Message.MessageType.Error, (RectTransform)ValueFields[0].transform, 3);
                     break;
                  case VELTEREL_EasyTesting.FieldType.Int:
                     VELTEREL_EasyTesting.Instance.DisplayMessage("Please enter value between " + Int32.MinValue + " and " + Int32.MaxValue, VELTEREL_ET_Message.MessageType.Error, (RectTransform)ValueFields[0].transform, 3);
                     break;
                  case VELTEREL_EasyTesting.FieldType.Float:
                     VELTEREL_EasyTesting.Instance.DisplayMessage("Please enter value between " + float.MinValue + " and " + float.MaxValue, VELTEREL_ET_Message.MessageType.Error, (RectTransform)ValueFields[0].transform, 3);
                     break;
                  default:
                     VELTEREL_EasyTesting.Instance.DisplayMessage("Invalid Input. Overflow!", VELTEREL_ET_Message.MessageType.Error, (RectTransform)ValueFields[0].transform, 3);
                     break;
               }
            }
            catch (Exception) {
               // Any other failure, including bad format, an empty char input or a SetValue type
               // mismatch, gets this generic message.
               VELTEREL_EasyTesting.Instance.DisplayMessage("Invalid Input!", VELTEREL_ET_Message.MessageType.Error, (RectTransform)ValueFields[0].transform, 3);
            }
         }
      }
   }
}
