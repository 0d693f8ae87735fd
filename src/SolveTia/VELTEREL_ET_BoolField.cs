/*
 * Shows a reflected bool field as a pair of true/false toggles. Outside edit mode it polls the
 * field on a timer; on save it writes the toggle choice back through reflection. Initialize stores
 * the field and target, fills the labels, locks the toggles and starts polling. EditSaveClick
 * alternates between entering edit mode and committing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Reflection;

namespace SolveTia
{
	public class VELTEREL_ET_BoolField : VELTEREL_ET_PrimitiveField {

		public Toggle trueToggle;
		public Toggle falseToggle;
		public Image truetgImg, falsetgImg;

		public override void Initialize(FieldInfo fieldInfo, string path, VELTEREL_EasyTesting.FieldType fieldType, UnityEngine.Object dataObj, bool canEdit)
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
			if (!isEditable)
			{
				MakeItReadOnly();
			}
			StartFieldExistenceCheck();
			StartCoroutine(AutoUpdateValue());
		}
		
		public override void EnableEditMode()
		{
			base.EnableEditMode();
			trueToggle.interactable = true;
			falseToggle.interactable = true;
		}
		
		public override void DisableEditMode()
		{
			base.DisableEditMode();
			trueToggle.interactable = false;
			falseToggle.interactable = false;
		}
		
		protected override IEnumerator AutoUpdateValue()
		{
			while (true)
			{
				// Polling pauses while editing, so a refreshed value cannot overwrite the user's
				// toggle choice.
				if (!inEditMode)
				{
					UpdateCurrentValue();
					yield return new WaitForSeconds(VELTEREL_EasyTesting.UpdateRate);
				}
				else
				{
					yield return null;
				}
			}
		}
		
		protected override void UpdateCurrentValue()
		{
			// The unboxing cast requires the field to hold a bool; any other type throws
			// InvalidCastException.
			bool val = (bool)_fieldInfo.GetValue(_scriptInstance);
			SetToggleTo(val);
			MiniValue.text = val.ToString();
		}

		protected override void CastValue()
		{
			// Only trueToggle's state decides the value, and falseToggle is not consulted.
			if(trueToggle.isOn)
			{
				_customValue = true;
				return;
			}
			_customValue = false;
		}

		void SetToggleTo(bool val)
		{
			if(val)
			{
				trueToggle.isOn = true;
				falseToggle.isOn = false;
				truetgImg.color = Color.green;
				falsetgImg.color = Color.black;
				return;
			}
			falseToggle.isOn = true;
			trueToggle.isOn = false;
			falsetgImg.color = Color.green;
			truetgImg.color = Color.black;
		}
		
		public override void EditSaveClick()
		{
			if (!inEditMode)
			{
				EnableEditMode();
				return;
			}
			// Edit mode ends first, so polling resumes and soon shows the value written below.
			DisableEditMode();
			CastValue();
			_fieldInfo.SetValue(_scriptInstance, _customValue);
		}

		/// <summary>
		/// Only recolors the indicator images; the value itself is read from the toggles on save.
		/// </summary>
		public void OnTgValChanged(Toggle tg)
		{
			if(tg == trueToggle)
			{
				if(tg.isOn)
				{
					truetgImg.color = Color.green;
					return;
				}
				truetgImg.color = Color.black;
				return;
			}
			if(tg == falseToggle)
			{
				if(tg.isOn)
				{
					falsetgImg.color = Color.green;
					return;
				}
				falsetgImg.color = Color.black;
				return;
			}
		}
	}
}
