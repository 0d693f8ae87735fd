/*
 * Shows one Vector2 or Vector3 field, read by reflection from a Unity object, as two or three
 * decimal input boxes plus a compact mini view, and writes edited values back. Initialize stores
 * the reflection target, fills the labels, applies read-only state, shows or hides the third box
 * and starts a polling coroutine. That coroutine copies the live value into the boxes while edit
 * mode is off. EditSaveClick toggles edit mode, and on save CastValue builds a vector from the box
 * text that is then set on the field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using static SolveTia.VELTEREL_EasyTesting;
using UnityEngine;
using UnityEngine.UI;


namespace SolveTia
{
    public class VELTEREL_ET_VectorField : VELTEREL_ET_Field {

        /// <summary>
        /// Parent objects of the per-axis boxes in x, y, z order; index 2 is hidden for Vector2.
        /// EnableAllFields uses the same index on MiniValObjs, so that list needs at least as many
        /// entries as ValObjs.
        /// </summary>
        public List<GameObject> ValObjs;
        public List<GameObject> MiniValObjs;
        public List<Text> MiniValTexts;

        Vector3 value;
        Vector2 value2;
        float x;
        float y;
        float z;
        /// <summary>
        /// The boxed Vector2 or Vector3 built by CastValue and handed to FieldInfo.SetValue, so its
        /// type matches the reflected field.
        /// </summary>
        object _customValue;


        public void Initialize(FieldInfo fieldInfo, string path, FieldType fieldType, UnityEngine.Object dataObj){
			_fieldInfo = fieldInfo;
			_fieldType = fieldType;
			_scriptInstance = dataObj;


			NameText.text = fieldInfo.Name;
			MiniName.text = fieldInfo.Name;
			TypeText.text = fieldType.ToString ();
			PathText.text = path;


			DisableEditMode ();


			// DISABLE EDIT BUTTON IF PROPERTY IS NOT WRITABLE
			if (!isEditable) {
				MakeItReadOnly ();
			}
			StartFieldExistenceCheck ();
            CheckVectorType();
            SetContentType();
            StartCoroutine(AutoUpdateValue ());
		}

        private void CheckVectorType(){
            // Reactivates every box first, so a view last set up for a Vector2 shows its z box
            // again when set up for a Vector3.
            EnableAllFields();
            if (_fieldType == FieldType.Vector2){
                ValObjs[2].SetActive(false);
                MiniValObjs[2].SetActive(false);
            }
        }

        private void EnableAllFields(){
            for (int i = 0; i < ValObjs.Count; i++) {
                ValObjs[i].SetActive(true);
                MiniValObjs[i].SetActive(true);
            }
        }

        private void SetContentType(){
            for (int i = 0; i < ValueFields.Count; i++) {
                ValueFields[i].contentType = InputField.ContentType.DecimalNumber;
            }
        }

        public void EditSaveClick(){
            if (!inEditMode) { //edit button was clicked
                EnableEditMode();

            } else { //save button was clicked
                DisableEditMode();
                // Parses before writing; if a box holds text float.Parse rejects, the field keeps
                // its old value and an error is shown, as in the primitive field.
                try {
                    CastValue();
                    _fieldInfo.SetValue(_scriptInstance, _customValue);
                } catch (Exception) {
                    VELTEREL_EasyTesting.Instance.DisplayMessage("Invalid Input!", VELTEREL_ET_Message.MessageType.Error, (RectTransform)ValueFields[0].transform, 3);
                }
            }
        }

		void MakeItReadOnly(){
			if (CancelEditButton != null) {
				CancelEditButton.SetActive (false);
			}
			if (EditSaveButton != null) {
				EditSaveButton.gameObject.SetActive (false);
			}
		}

		public override void SwitchViews(){
			base.SwitchViews ();
			DisableEditMode ();
		}


        /// <summary>
        /// Parses boxes 0, 1 and 2 into x, y and z by position; any box past index 2 is ignored.
        /// For a Vector2 the z text is parsed but dropped, e.g. boxes "1", "2", "3" give (1, 2) for
        /// a Vector2 or (1, 2, 3) for a Vector3. A parse failure throws out to EditSaveClick before
        /// _customValue is replaced.
        /// </summary>
        private void CastValue(){
            for (int i = 0; i < ValueFields.Count; i++) {
                switch (i) {
                    case 0:
                        x = float.Parse(ValueFields[i].text);
                        break;
                    case 1:
                        y = float.Parse(ValueFields[i].text);
                        break;
                    case 2:
                        z = float.Parse(ValueFields[i].text);
                        break;
                    default:
                        break;
                }
            }

            if(_fieldType == FieldType.Vector3){
                value = new Vector3(x, y, z);
                _customValue = value;
            }else{
                value2 = new Vector2(x, y);
                _customValue = value2;
            }

        }

        /// <summary>
        /// Runs for the life of the component: outside edit mode it refreshes every UpdateRate
        /// seconds; in edit mode it only waits one frame per pass, so text being typed is not
        /// overwritten and refreshing resumes on the frame after editing ends.
        /// </summary>
        IEnumerator AutoUpdateValue(){
            while (true){
                if(!inEditMode){
                    if(_fieldType == FieldType.Vector3){
                        value = (Vector3)_fieldInfo.GetValue(_scriptInstance);
                    }else{
                        // The Vector2 converts implicitly to a Vector3 with z set to 0; the z box
                        // is hidden for this type by CheckVectorType.
                        value = (Vector2)_fieldInfo.GetValue(_scriptInstance);
                    }
                    // MiniValTexts is indexed with the ValueFields index, so it needs at least as
                    // many entries as ValueFields.
                    for (int i = 0; i < ValueFields.Count; i++) {
                    switch (i) {
                        case 0:
                            ValueFields[i].text = value.x.ToString();
                            MiniValTexts[i].text = value.x.ToString();
                            break;
                        case 1:
                            ValueFields[i].text = value.y.ToString();
                            MiniValTexts[i].text = value.y.ToString();
                            break;
                        case 2:
                            ValueFields[i].text = value.z.ToString();
                            MiniValTexts[i].text = value.z.ToString();
                            break;
                        default:
                            break;
                    }
                }
            yield return new WaitForSeconds(VELTEREL_EasyTesting.UpdateRate);
            }
            else{
                yield return null;
            }
            }
        }
    }
}
