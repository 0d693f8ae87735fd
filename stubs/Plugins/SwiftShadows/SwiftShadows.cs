// Stand-in for Swift Shadows (Lost Polygon) blob shadows and its demo helpers: the shadow keeps its settings.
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

// The demo helpers the first commit's SS_DemoGUI calls. Nothing is drawn, so a fade is over at once.
public static class SS_CameraFade
{
    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish = null) => onFadeFinish?.Invoke();
}

public static class SS_SceneManagerWrapper
{
    public static void LoadLevel(string name) => SceneManager.LoadScene(name);
}
