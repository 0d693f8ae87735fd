// Stand-in for the Unity engine: AnimationCurve and Keyframe (cubic Hermite between keys, clamped outside).
namespace UnityEngine
{
    [System.Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// A public array here, so changing an element changes the curve directly, whereas Unity's
        /// keys getter returns a copy.
        /// </summary>
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            System.Array.Sort(this.keys, (p, q) => p.time.CompareTo(q.time));
        }
        public int length => keys?.Length ?? 0;

        public float Evaluate(float time)
        {
            int n = length;
            if (n == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[n - 1].time) return keys[n - 1].value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe k0 = keys[i - 1], k1 = keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent
                 + (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
