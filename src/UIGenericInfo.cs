/*
 * Scrolling info popup with a heading and body text. One overload takes ready rich text; the other
 * joins strings with blank lines and stores an optional close callback, which CloseInfo runs
 * before returning the popup to the pool. Both scroll the text back to the top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGenericInfo : MonoBehaviour {

	public Text InfoText;
	public Text HeadingText;
	public ScrollRect scroll;
	private Action callback;

	public void Initialize (string headingText, string RichText)
	{
		HeadingText.text = headingText;
		InfoText.text = RichText;
		StartCoroutine(ScrollBackUp());
	}

	public void Initialize (string headingText, List<string> strings, Action closeCallback = null)
	{
		// Strings are separated by a blank line: ["A", "B"] becomes "A\n\nB".
		string total = string.Join("\n\n", strings.ToArray());
		HeadingText.text = headingText;
		InfoText.text = total;
		callback = closeCallback;
		StartCoroutine(ScrollBackUp());
	}

	IEnumerator ScrollBackUp()
	{
		// Waits one frame so the layout reflects the new text before scrolling; a normalized
		// position of 1 is the top.
		yield return null;
		scroll.verticalNormalizedPosition = 1;
	}

	public void CloseInfo()
	{
		if (callback != null)
		{
			callback();
		}
		// Cleared so a reused popup does not run the previous caller's callback.
		callback = null;
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject, null);
	}
}
