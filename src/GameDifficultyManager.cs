/*
 * Singleton that joins splash-screen start-up and maps a generated block count to a difficulty
 * from 1 to 10; Init unregisters from the splash screen before calling back.
 */
using UnityEngine;

public class GameDifficultyManager : VELTEREL_DR_Singleton<GameDifficultyManager>, IInitCallBack
{
    public static int currentDifficultyParam = 1;

    #region IInitCallBack
    public void Init(System.Action callBack)
    {
        InitComplete();
        callBack();
    }

    private void InitComplete()
    {
        UISplashScreen.UnRegisterSingleton(gameObject);
    }
    #endregion

    private void OnLevelWasLoaded()
    {

    }

    public int GetDifficultyParam(int genBlockCount)
    {
        // d = |((x+5)/5) * cos(x/1.19)^3|
        float x = genBlockCount;
        float d = ((x +5) / 5f) *  Mathf.Pow(Mathf.Cos(x / 1.19f),3f) ;
        d = Mathf.Abs(d);
        // Example: 45 blocks gives 10 times a cosine cube near 0.98, so 9.8 rounds up to 10.
        int difficultyParam = Mathf.CeilToInt(d);
        difficultyParam = Mathf.Clamp(difficultyParam, 1, 10);
        return difficultyParam;
    }
}
