// The player program: the engine's part of running the game on the console. It loads the SplashScreen scene,
// steps frames, prints the screen as text and turns console commands into touches, keys and tilts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ChartboostSDK;
using GoogleMobileAds.Api;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float SettleSeconds = 0.5f;
    static int shownErrors, shownUrls, shownAdMob, shownChartboost, shownGooglePlay;

    public static int Main(string[] args)
    {
        System.Reflection.Assembly.Load("Game");
        if (Environment.GetEnvironmentVariable("GAME_LOG") == "2")
            AppDomain.CurrentDomain.FirstChanceException += (s, e) => Console.Error.WriteLine("first chance: " + e.Exception.GetType().Name + ": " + e.Exception.Message + "\n" + Environment.StackTrace);
        // The other device of a 1v1 race runs this same build: hosting, the loopback peer builds its track with the game's generator.
        LoopbackPeer.levelMapFor = drone => JsonConvert.SerializeObject(VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance
            .GetLevelMapForMultiplayerDroneClass(VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneClassForDrone(drone)));
        if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int seed))
            UnityEngine.Random.InitState(seed);
        SceneManager.LoadScene("SplashScreen");
        EngineLoop.Step();
        for (int i = 0; i < 60 * 60 && (SceneManager.GetActiveScene().name == "SplashScreen" || LoadingShown()); i++)
            EngineLoop.Step();
        EngineLoop.Run(1f);
        Console.WriteLine(Screen());
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string answer;
            try { answer = Execute(line); }
            catch (Exception e) { answer = "error: " + (e.InnerException ?? e).Message; }
            if (answer == "quit") break;
            if (answer != null) Console.WriteLine(answer);
            Console.WriteLine(Screen());
        }
        Application.Quit();
        return 0;
    }

    static bool LoadingShown()
    {
        return Roots().Any(root => root.name.StartsWith("UI_LoadingCanvas") && root.activeInHierarchy);
    }

    static string Execute(string line)
    {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words[0].ToLowerInvariant(), rest = words.Length > 1 ? words[1].Trim() : "";
        switch (command)
        {
            case "quit": return "quit";
            case "screen": return null;
            case "wait": EngineLoop.Run(Number(rest)); return null;
            case "key":
                InputFeed.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "tilt":
                string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                InputFeed.SetAcceleration(InputFeed.RestingHold + new Vector3(Number(xy[0]), 0f, Number(xy[1])));
                break;
            case "friend" when rest == "invites":
                if (!LoopbackPeer.Instance.Invite()) return "nobody is signed in to Google Play to be invited";
                break;
            case "friend" when rest == "leaves":
                if (!LoopbackPeer.Instance.Leave()) return "no other player is in a room with you";
                break;
            case "background": EngineLoop.Broadcast("OnApplicationPause", true); break;
            case "foreground": EngineLoop.Broadcast("OnApplicationPause", false); break;
            case "tap": Tap(Find(rest)); break;
            case "hold": Send<IPointerDownHandler>(Find(rest), (h, e) => h.OnPointerDown(e)); break;
            case "release": Send<IPointerUpHandler>(Find(rest), (h, e) => h.OnPointerUp(e)); break;
            case "type":
            {
                string[] nameText = rest.Split(' ', 2);
                InputField field = Find(nameText[0]).GetComponent<InputField>();
                string text = nameText.Length > 1 ? nameText[1] : "";
                field.text = text;
                field.onEndEdit.Invoke(field.text);
                break;
            }
            case "slide":
            {
                string[] nameValue = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Find(nameValue[0]).GetComponent<Slider>().value = Number(nameValue[1]);
                break;
            }
            case "drag":
            {
                string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Drag(Find(parts[0]), new Vector2(Number(parts[1]), Number(parts[2])));
                break;
            }
            default: return "unknown command: " + command;
        }
        EngineLoop.Run(SettleSeconds);
        return null;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// The active object with that name, preferring those under a canvas; "NAME #N" takes the N-th of them, in the order
    /// the screen lists them.
    static GameObject Find(string name)
    {
        int hash = name.LastIndexOf(" #", StringComparison.Ordinal), number = 0;
        bool numbered = hash > 0 && int.TryParse(name.Substring(hash + 2), NumberStyles.None, CultureInfo.InvariantCulture, out number)
            && number > 0;
        string wanted = numbered ? name.Substring(0, hash) : name;
        int skip = numbered ? number - 1 : 0;
        List<GameObject> named = AllTransforms().Select(t => t.gameObject).Where(g => g.name == wanted && g.activeInHierarchy).ToList();
        List<GameObject> onCanvas = named.Where(g => g.GetComponentInParent<Canvas>() != null).ToList();
        GameObject found = (onCanvas.Count > 0 ? onCanvas : named).ElementAtOrDefault(skip);
        // Else (or when that one takes no touch) the N-th active button whose label reads NAME: items cloned from one
        // prefab share a name, and a list may label them by other objects' names (the field inspector).
        if (found == null || found.GetComponent<Selectable>() == null && found.GetComponent<IEventSystemHandler>() == null)
            found = AllTransforms().Select(t => t.gameObject).Where(g => g.activeInHierarchy && g.GetComponent<Button>() != null
                && g.GetComponentsInChildren<Text>().Any(x => x.text == wanted)).ElementAtOrDefault(skip) ?? found;
        if (found == null) throw new Exception("nothing active is named " + name);
        return found;
    }

    static IEnumerable<Transform> AllTransforms()
    {
        foreach (GameObject root in Roots())
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                yield return t;
    }

    static IEnumerable<GameObject> Roots() => EngineLoop.Roots();

    /// <summary>
    /// A Button's onClick is invoked and a Toggle's isOn flipped directly, skipping their pointer
    /// handlers, and a non-interactable one throws; Unity's event system would send pointer events
    /// and silently ignore a disabled control.
    /// </summary>
    static void Tap(GameObject target)
    {
        Button button = target.GetComponent<Button>();
        Toggle toggle = target.GetComponent<Toggle>();
        if ((button ?? (Selectable)toggle)?.IsInteractable() == false) throw new Exception(target.name + " is not interactable");
        if (button != null) button.onClick.Invoke();
        else if (toggle != null) toggle.isOn = !toggle.isOn;
        else
        {
            Send<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e));
            Send<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
            Send<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
        }
    }

    /// <summary>
    /// The drag starts at the screen's centre and moves in ten equal steps, one frame each, without
    /// the drag threshold or initializePotentialDrag call that Unity's input module makes.
    /// </summary>
    static void Drag(GameObject target, Vector2 delta)
    {
        Vector2 start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        PointerEventData data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start };
        foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
        for (int i = 1; i <= 10; i++)
        {
            data.delta = delta / 10f;
            data.position = start + delta * (i / 10f);
            foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(data);
            EngineLoop.Step();
        }
        foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
    }

    /// <summary>
    /// Handlers run only on the target object itself; Unity's input module passes pointer down, up
    /// and click up to the nearest parent that handles them.
    /// </summary>
    static void Send<T>(GameObject target, Action<T, PointerEventData> call) where T : class
    {
        // A tap lands in the middle of the screen, where a drag starts too.
        Vector2 centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        PointerEventData data = new PointerEventData(EventSystem.current) { position = centre, pressPosition = centre };
        foreach (T handler in target.GetComponents<T>()) call(handler, data);
    }

    /// The screen as text: the active scene, then what is shown under each canvas.
    static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        for (; shownErrors < EngineLoop.Errors.Count; shownErrors++)
            screen.Append("! " + EngineLoop.Errors[shownErrors].Split('\n')[0] + "\n");
        // What the phone shows outside the game since the last screen: opened links, ads, Google Play's own screens.
        for (; shownUrls < EngineLoop.OpenedUrls.Count; shownUrls++)
            screen.Append("~ opened " + EngineLoop.OpenedUrls[shownUrls] + "\n");
        for (; shownAdMob < InterstitialAd.shownCount; shownAdMob++)
            screen.Append("~ ad: interstitial\n");
        for (; shownChartboost < Chartboost.shown.Count; shownChartboost++)
            screen.Append("~ ad: " + Chartboost.shown[shownChartboost] + "\n");
        for (List<string> uis = GooglePlayManager.Instance.shownUIs; shownGooglePlay < uis.Count; shownGooglePlay++)
            screen.Append("~ Google Play: " + uis[shownGooglePlay] + "\n");
        screen.Append("== " + SceneManager.GetActiveScene().name + " ==\n");
        // Fog over the scene, as the phone draws it: on, and not faded out to nothing.
        if (RenderSettings.fog && RenderSettings.fogDensity > 0) screen.Append("  (fog)\n");
        List<string> lines = new List<string>();
        foreach (GameObject root in Roots())
            Describe(root.transform, false, lines);
        for (int i = 0; i < lines.Count; i++)
        {
            int same = 1;
            while (i + same < lines.Count && lines[i + same] == lines[i]) same++;
            screen.Append(lines[i] + (same > 1 ? " x" + same : "") + "\n");
            i += same - 1;
        }
        return screen.ToString().TrimEnd();
    }

    static void Describe(Transform t, bool underCanvas, List<string> screen)
    {
        if (!t.gameObject.activeSelf) return;
        underCanvas |= t.GetComponent<Canvas>() != null;
        if (underCanvas)
        {
            Text text = t.GetComponent<Text>();
            Button button = t.GetComponent<Button>();
            Toggle toggle = t.GetComponent<Toggle>();
            Slider slider = t.GetComponent<Slider>();
            InputField input = t.GetComponent<InputField>();
            Image image = t.GetComponent<Image>();
            if (button != null) screen.Add("[" + t.name + "]" + (button.IsInteractable() ? "" : " (off)"));
            if (toggle != null) screen.Add((toggle.isOn ? "[x] " : "[ ] ") + t.name);
            if (slider != null) screen.Add(t.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            if (input != null) screen.Add(t.name + ": \"" + input.text + "\"");
            else if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                screen.Add("  " + t.name + ": " + text.text.Replace("\n", " "));
            else if (button == null && toggle == null && image != null && image.enabled && image.sprite != null)
                screen.Add("  (" + image.sprite.name + ")");
            // A plain block (no sprite) shows its colour, as a colour swatch does; white and see-through ones are backdrops.
            else if (button == null && toggle == null && image != null && image.enabled && image.color.a == 1 && image.color != Color.white)
                screen.Add("  (" + (Color32)image.color + ")");
        }
        foreach (Transform child in t) Describe(child, underCanvas, screen);
    }
}
