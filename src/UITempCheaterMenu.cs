/*
 * Debug menu that parses whole numbers from three input fields and changes cash, gold or XP
 * through ResourceManager and ProgressionManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITempCheaterMenu : MonoBehaviour {

    public InputField cashField;
    public InputField goldField;
    public InputField xpField;

	public void GiveCash()
	{
        int cash = 0;
        if (int.TryParse(cashField.text, out cash))
        {
            // A positive number is given; zero or a negative number is taken as its absolute
            // value, so "-50" takes 50. Text that does not parse does nothing.
            if (cash > 0)
				ResourceManager.Instance.GiveCash(cash);
            else
				ResourceManager.Instance.TakeCash(-cash);
        }
	}

	public void GiveGold()
	{
        int gold = 0;
        if (int.TryParse(goldField.text, out gold))
        {
            if (gold > 0)
				ResourceManager.Instance.GiveGold(gold);
            else
				ResourceManager.Instance.TakeGold(-gold);
        }
	}

	public void GiveXP()
	{
        int xpval = 0;
        if (int.TryParse(xpField.text, out xpval))
        {
            if (xpval > 0)
                ProgressionManager.Instance.GiveXP(xpval);
            else
                ProgressionManager.Instance.TakeXP(-xpval);
        }
	}
}
