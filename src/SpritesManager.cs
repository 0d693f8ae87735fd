/*
 * Finds sprites by exact name in the public list, falling back to the one named EmptyIcon; Init
 * unregisters from the splash screen, then invokes the callback.
 */
using System;
using System.Linq;
using UnityEngine;

public class SpritesManager : VELTEREL_DR_Singleton<SpritesManager>, IInitCallBack
{
    public string SpriteSheetsPath = "SpriteSheets/LoadableSprites";

    public System.Collections.Generic.List<Sprite> allSprites = new System.Collections.Generic.List<Sprite>();
    public void Init(Action callBack)
    {
        InitComplete();
        callBack.Invoke();
    }

    private void InitComplete()
    {
        UISplashScreen.UnRegisterSingleton(gameObject);
    }

    public Sprite GetUIIconFor(string name)
    {
        // Case-sensitive match; with duplicate names the first wins, and a null name matches
        // nothing.
        var foundSprite = allSprites.FirstOrDefault(p => p.name.Equals(name));
        if (foundSprite != null)
        {
            return foundSprite; 
        }
        return GetEmptySprite();
    }

    public Sprite GetEmptySprite()
    {
        // Null when no EmptyIcon sprite is in the list.
        return allSprites.FirstOrDefault(p => p.name.Equals("EmptyIcon"));
    }
}
