/*
 * Holds a rotation's four quaternion components in public float fields that a serializer can
 * store, and converts implicitly to and from UnityEngine.Quaternion, copying x, y, z and w
 * unchanged.
 */
using UnityEngine;

[System.Serializable]
public class QuaternionSerializable
{
    public float x;
    public float y;
    public float z;
    public float w;
 
    public QuaternionSerializable(float rX, float rY, float rZ, float rW)
 
    {
        x = rX;
        y = rY;
        z = rZ;
        w = rW;
    }
 
    public override string ToString()
    {
        return string.Format("[{0}, {1}, {2}, {3}]", new object[] { x, y, z, w });
    }

    /// <summary>
    /// The source's fields are read directly, so a null QuaternionSerializable throws here.
    /// </summary>
    public static implicit operator Quaternion(QuaternionSerializable rValue)
    {
        return new Quaternion(rValue.x, rValue.y, rValue.z, rValue.w);
    }

    public static implicit operator QuaternionSerializable(Quaternion rValue)
    {
        return new QuaternionSerializable(rValue.x, rValue.y, rValue.z, rValue.w);
    }
 
}
