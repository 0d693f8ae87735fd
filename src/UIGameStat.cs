/*
 * Shows one stat as a description and value pair of UI texts, filled either from a GameStat or
 * from ready-made strings, and blanked again by ResetToDefaults.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGameStat : MonoBehaviour, IResetToDefaults
{
    public Text DescriptionText;
    public Text ValueText;

    private string def = string.Empty;

    public void Initialize(GameStat stat)
    {
        DescriptionText.text = stat.Description;
        ValueText.text = stat.Count.ToString();
        // For this ID the Count is overwritten with the career completion percentage at one
        // decimal, so 42.37 shows as "42.4%".
        if (stat.ID.Equals("STAT_CAREER_PROGRESS"))
        {
            var val = VELTEREL_DR_Singleton<GameManager>.Instance.GetCareerCompletionPercentage();
            ValueText.text = string.Format("{0:F1}%", val);
        }
    }

    public void Initialize(string descr, string val)
    {
        DescriptionText.text = descr;
        ValueText.text = val;
    }

    /// <summary>
    /// Clears both texts to an empty string.
    /// </summary>
    public void ResetToDefaults()
    {
        DescriptionText.text = def;
        ValueText.text = def;
    }
}
