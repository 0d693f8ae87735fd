// Stand-in for Swift Shadows (Lost Polygon) blob shadows and its demo helpers: the shadow keeps its settings; the demo fade and scene wrapper work.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LostPolygon.SwiftShadows
{
    public class SwiftShadow : MonoBehaviour
    {
        [SerializeField] float projectionDistance = 1000f, sizeScaleEndDistance, sizeEndScale = 1f, fadeDistance;
        public float ProjectionDistance { get => projectionDistance; set => projectionDistance = value; }
        public float SizeScaleEndDistance { get => sizeScaleEndDistance; set => sizeScaleEndDistance = value; }
        public float SizeEndScale { get => sizeEndScale; set => sizeEndScale = value; }
        public float FadeDistance { get => fadeDistance; set => fadeDistance = value; }
    }

    public class ShadowsCameraEvents : MonoBehaviour { }
}

// Full-screen colour overlay whose alpha fades (in: 1 to 0, out: 0 to 1) over real time after a delay.
public static class SS_CameraFade
{
    public static Color overlay = new Color(0f, 0f, 0f, 0f);
    static GameObject owner;

    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish = null)
    {
        if (owner == null) { owner = new GameObject("~SS_CameraFade"); UnityEngine.Object.DontDestroyOnLoad(owner); }
        LeanTween.cancel(owner);
        var c = newScreenOverlayColor;
        overlay = new Color(c.r, c.g, c.b, isFadeIn ? 1f : 0f);
        LeanTween.value(owner, a => overlay = new Color(c.r, c.g, c.b, a), isFadeIn ? 1f : 0f, isFadeIn ? 0f : 1f, fadeDuration)
            .setDelay(fadeDelay).setIgnoreTimeScale(true).setOnComplete(() => onFadeFinish?.Invoke());
    }
}

public static class SS_SceneManagerWrapper
{
    public static void LoadLevel(string name) => SceneManager.LoadSceneAsync(name);
}
