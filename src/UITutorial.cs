/*
 * OK returns the tutorial panel to the ObjectPool, passing a callback that resumes the game with a
 * counter.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class UITutorial : MonoBehaviour {

    private static Action pm;

    public void OkButton()
    {
        ObjectPool.Instance.ReturnItemToPool(gameObject,()=> 
        {
            GameManager.Instance.ResumeGameWithCounter();
        }
    );
    }
}
