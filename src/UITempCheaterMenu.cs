using UnityEngine;
using UnityEngine.UI;

public class UITempCheaterMenu : MonoBehaviour {

    public InputField cashField;
    public InputField goldField;
    public InputField xpField;

	public void GiveCash()
	{
        int ca = 0;
        if (int.TryParse(cashField.text, out ca))
        {
            // Positive values grant the amount; zero or negative values remove its absolute value.
            // Input that does not parse is ignored.
            if (ca > 0)
				ResourceManager.Instance.GiveCash(ca);
            else
				ResourceManager.Instance.TakeCash(-ca);
        }
	}

	public void GiveGold()
	{
        int go = 0;
        if (int.TryParse(goldField.text, out go))
        {
            if (go > 0)
				ResourceManager.Instance.GiveGold(go);
            else
				ResourceManager.Instance.TakeGold(-go);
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
