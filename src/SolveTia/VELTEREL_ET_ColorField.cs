/*
 * Shows a reflected Color field as a swatch and edits it as hex text. Color samples, built one per
 * frame from SampleColorsList, fill the hex input when clicked through a static event. Saving
 * parses the hex and writes it back through reflection. Outside edit mode the swatch refreshes on
 * a timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Reflection;

namespace SolveTia
{
	public class VELTEREL_ET_ColorField : VELTEREL_ET_Field {
		
		public Image currentColorImage;
		public GameObject SampleColorWindow;
		public GameObject SampleColorsContainer;
		public GameObject SampleColorPrefab;
		public List<Color> SampleColorsList;
		public Image MiniColorImage;
		object _customValue;

		public void OnEnable()
		{
			// Subscribing only while enabled means a disabled field ignores sample clicks.
			VELTEREL_ET_ColorSample.selectedColor += VELTEREL_ET_ColorSample_selectedColor;
		}
		
		public void OnDisable()
		{
			VELTEREL_ET_ColorSample.selectedColor -= VELTEREL_ET_ColorSample_selectedColor;
		}

		void VELTEREL_ET_ColorSample_selectedColor (Color col)
		{
			currentColorImage.color = col;
			// Fills the input with the chosen color in #RRGGBBAA form, ready for saving.
			ValueFields[0].text = ColorToHex(col);
		}

		public void Initialize(FieldInfo fieldInfo, string path, VELTEREL_EasyTesting.FieldType fieldType, UnityEngine.Object dataObj, bool canEdit)
		{
			_fieldInfo = fieldInfo;
			_fieldType = fieldType;
			_scriptInstance = dataObj;
			isEditable = canEdit;

			NameText.text = _fieldInfo.Name;
			MiniName.text = _fieldInfo.Name;
			TypeText.text = fieldType.ToString();
			PathText.text = path;
			DisableEditMode();
			CloseSampleColorWindow();
			UpdateCurrentColor();
			if(!isEditable)
			{
				MakeItReadOnly();
			}
			StartFieldExistenceCheck();
			StartCoroutine(FillColorSamples());
			StartCoroutine(AutoUpdateValue());
		}

		void UpdateCurrentColor()
		{
			Color c = (Color)_fieldInfo.GetValue(_scriptInstance);
			currentColorImage.color = c;
			MiniColorImage.color = c;
		}

		void MakeItReadOnly()
		{
			if(CancelEditButton != null)
			{
				CancelEditButton.SetActive(false);
			}
			if(EditSaveButton != null)
			{
				EditSaveButton.gameObject.SetActive(false);
			}
		}

		void ShowSampleColorWindow()
		{
			SampleColorWindow.SetActive(true);
		}

		void CloseSampleColorWindow()
		{
			SampleColorWindow.SetActive(false);
			// Clearing the input here makes each edit start empty.
			ValueFields[0].text = string.Empty;
		}

		void SetVal()
		{
			// Bad input is caught here and reported, leaving the field unchanged. Examples are
			// non-hex digits (FormatException) or fewer than six characters
			// (ArgumentOutOfRangeException).
			try
			{
				Color c = HexToColor(ValueFields[0].text);
				_customValue = c;
				_fieldInfo.SetValue(_scriptInstance, _customValue);
			}
			catch(Exception)
			{
				VELTEREL_Singleton<VELTEREL_EasyTesting>.Instance.DisplayMessage("Invalid Input!", VELTEREL_ET_Message.MessageType.Error, (RectTransform)ValueFields[0].transform, 3f);
			}
		}

		public override void EnableEditMode()
		{
			base.EnableEditMode();
			ShowSampleColorWindow();
		}

		public override void DisableEditMode()
		{
			base.DisableEditMode();
			CloseSampleColorWindow();
		}

		public override void SwitchViews()
		{
			base.SwitchViews();
			// Switching views leaves edit mode without saving.
			DisableEditMode();
		}

		public void EditSaveClick()
		{
			if(!inEditMode)
			{
				EnableEditMode();
				return;
			}
			// Must run before DisableEditMode, which clears the hex text that SetVal reads.
			SetVal();
			DisableEditMode();
		}

		void AddSampleColor(Color col)
		{
			GameObject go = Instantiate(SampleColorPrefab);
			go.transform.SetParent(SampleColorsContainer.transform);
			go.transform.localScale = Vector3.one;
			go.GetComponent<VELTEREL_ET_ColorSample>().Initialize(col);
		}

		IEnumerator FillColorSamples()
		{
			for(int i=0;i<SampleColorsList.Count;i++)
			{
				AddSampleColor(SampleColorsList[i]);
				yield return null;
			}
		}

		IEnumerator AutoUpdateValue()
		{
			while(true)
			{
				if(!inEditMode)
				{
					// Waits before refreshing, unlike BoolField, which refreshes first.
					yield return new WaitForSeconds(VELTEREL_EasyTesting.UpdateRate);
					UpdateCurrentColor();
				}
				else
				{
					yield return null;
				}
			}
		}

		string ColorToHex(Color c)
		{
			// Channels are truncated, not rounded. For example, Color(1, 0.5, 0, 1) gives 255,
			// 127, 0, 255, which is "#FF7F00FF".
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255), (int)(c.a * 255));
		}

		Color HexToColor(string hex)
		{
			// "#FF7F00" becomes "FF7F00", which has six characters, so alpha stays 255. An
			// eight-character string takes alpha from its last pair. A seven-character string
			// keeps alpha at 255.
			hex = hex.Replace ("0x", string.Empty);
			hex = hex.Replace ("#", string.Empty);
			byte a = 255;
			byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
			if(hex.Length == 8)
			{
				a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
			}
			// Color32 converts implicitly to Color, so each byte becomes byte/255.
			return new Color32(r,g,b,a);
		}
	}
}
