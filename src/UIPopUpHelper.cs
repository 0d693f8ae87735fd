/*
 * A pooled pop-up used either as a plain message or as a yes/no question. The callback overloads
 * start a coroutine that waits frame by frame until Confirm or Cancel clears the waiting flag,
 * then passes the choice to the callback and returns the pop-up to the pool. With no pending
 * choice, either button returns it at once. ResetToDefaults clears the text, flags and callback
 * and restores the default title and an empty icon, so a reused pop-up starts blank.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class UIPopUpHelper : MonoBehaviour, IResetToDefaults
{
    public Text InfoText;
    public Text PopUpTitle;
    public Image OptionalIcon;

    /// <summary>
    /// True only while a callback overload is waiting for a button.
    /// </summary>
    private bool isWaitingForChoice;
    private bool isConfirm = false;
    private Action<bool> confirmCallback;
    private string defaultTitle= "Are You Sure?";

    public void Initialize(string InfoMessage, string iconID= "")
    {
        InfoText.text = InfoMessage;

        if (OptionalIcon != null)
        {
            OptionalIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(iconID);
        }
    }

    public void Initialize(string message, Action<bool> onConfirmAction)
    {
        confirmCallback = onConfirmAction;
        InfoText.text = message;
        StartCoroutine(waitForConfirm());
    }

    public void Initialize(string message,string title, Action<bool> onConfirmAction)
    {
        // The title and icon are optional in the layout, hence the null checks.
        if (PopUpTitle != null)
        {
            PopUpTitle.text = title;
        }

        Initialize(message, onConfirmAction);
    }

    public void Initialize(string message, string title, Action<bool> onConfirmAction, string iconID)
    {
        if (PopUpTitle != null)
        {
            PopUpTitle.text = title;
        }

        if (OptionalIcon != null)
        {
            OptionalIcon.sprite =  VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(iconID);
        }

        Initialize(message, onConfirmAction);
    }

    IEnumerator waitForConfirm()
    {
        isWaitingForChoice = true;
        while (isWaitingForChoice)
        {
            yield return null;
        }

        // The callback runs before the pop-up is returned to the pool.
        confirmCallback.Invoke(isConfirm);
        CloseMenu();
    }

    public void Confirm()
    {
        if (isWaitingForChoice)
        {
            isConfirm = true;
            isWaitingForChoice = false;
        }
        else
        {
            isConfirm = true;
            CloseMenu();
        }

    }

    public void Cancel()
    {
        if (isWaitingForChoice)
        {
            isConfirm = false;
            isWaitingForChoice = false;
        }
        else
        {
            isConfirm = true;
            CloseMenu();
        }
    }

    public void Ok()
    {
        Confirm();
    }

    public void CloseMenu()
    {
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
    }

    public void ResetToDefaults()
    {
        InfoText.text = string.Empty;
        isConfirm = false;
        isWaitingForChoice = false;
        confirmCallback = null;

        if (PopUpTitle != null)
        {
            PopUpTitle.text = defaultTitle;
        }

        if (OptionalIcon != null)
        {
            OptionalIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetEmptySprite();
        }
    }
}

public interface IResetToDefaults
{
    void ResetToDefaults();
}
