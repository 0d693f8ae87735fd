/*
 * Abstract base for demo scenes. After each scene load it lifts the frame-rate cap, keeps the
 * screen awake and fades in from black. Escape fades out and then loads the menu, and Menu or
 * Return toggles a visibility flag that subclasses can read.
 */
using UnityEngine;

using SceneManagerWrapper = UnityEngine.SceneManagement.SceneManager ;
public abstract class SS_DemoGUI : MonoBehaviour
{
    public Texture2D Logo;

    protected bool _visible = true;

    protected void OnLevelWasLoaded(int level)
    {
        SceneLoadedHandler(level);
    }

    protected virtual void SceneLoadedHandler(int buildIndex)
    {
        Application.targetFrameRate = 10000;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SS_CameraFade.StartAlphaFade(Color.black, true, .5f, 0);
    }

    protected virtual void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    protected virtual void Start()
    {
        // Turns off the GUILayout pass, so subclass OnGUI code must use fixed-rect GUI calls.
        useGUILayout = false;
    }
    protected virtual void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // The menu load is handed to the fade as a callback rather than run straight away.
            SS_CameraFade.StartAlphaFade(Color.black, false, .5f, 0,()=> {
                SS_SceneManagerWrapper.LoadLevel("SS_Menu");
            });
        }

        if(Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Return))
        {
            _visible = !_visible;
        }
    }

}
