// Stand-in for the Curved World (VacuumShaders) controller: keeps the bend settings and bends points the way the world shader would.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public enum BEND_TYPE { Regular }

    public class CurvedWorld_Controller : MonoBehaviour
    {
        public float _V_CW_Bend_X, _V_CW_Bend_Y, _V_CW_Bend_Bias;

        // Regular bend: a point is pushed sideways/down by bend * d^2 / 1000, d = its distance ahead of the pivot (less the bias).
        public Vector3 TransformPoint(Vector3 _transformPoint, BEND_TYPE _bendType)
        {
            Vector3 pivot = transform.position;
            float d = System.Math.Max(0f, System.Math.Abs(_transformPoint.z - pivot.z) - _V_CW_Bend_Bias);
            float k = d * d * 0.001f;
            return new Vector3(_transformPoint.x - _V_CW_Bend_X * k, _transformPoint.y - _V_CW_Bend_Y * k, _transformPoint.z);
        }
    }
}
