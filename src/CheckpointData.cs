/*
 * Plain data holder that pairs a float _addTime with a CheckPoint.CheckPointType.
 */
using UnityEngine;

public class CheckpointData
{
    public float _addTime;
    public CheckPoint.CheckPointType _type;
}
