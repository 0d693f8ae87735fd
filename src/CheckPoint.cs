/*
 * Marks a timed checkpoint or finish line. The first time a collider tagged CheckpointCollider
 * enters, it raises a static event with the time bonus and type. The entered flag keeps it to one
 * report until ResetToDefaults is called.
 */
using UnityEngine;
using VELTEREL_DR;

public class CheckPoint : MonoBehaviour, IResetToDefaults 
{
	public static event System.Action<float, CheckPointType> checkPointCrossed;
	public enum CheckPointType
	{
		Normal,
		Finish,
		/// <summary>
		/// An alias with the same value as Normal.
		/// </summary>
		NormalCheckPoint = Normal
	}

	public CheckPointType _type;
	public MeshRenderer CPRend;
    private float _addTime;
	private bool _isEntered;

	private Color32 normalCPCol = new Color32 (255, 255, 0, 170);
	private Color32	finishCPcol = new Color32 (0, 255, 0, 170);

	/// <summary>
	/// Only a Finish checkpoint gets its colour here; Initialize sets colours for both types.
	/// </summary>
	void OnEnable ()
	{
		if ((_type == CheckPointType.Finish) && (CPRend != null)) {
			CPRend.material.color = finishCPcol;
		}
	}
	
	public void Initialize (CheckpointData cpdata)
	{
        _addTime = cpdata._addTime;
		_type = cpdata._type;
		if (CPRend != null) {
			switch (_type) {
			case CheckPointType.Normal:
				CPRend.material.color = normalCPCol;
				break;

			case CheckPointType.Finish:
				CPRend.material.color = finishCPcol;
				break;
			}
		}
	}

	private void OnTriggerEnter (Collider col)
	{
        // The flag blocks repeat reports from later contacts.
        if (!_isEntered && col.CompareTag("CheckpointCollider"))
        {
			_isEntered = true;
			if (_type == CheckPointType.Normal) {
				AudioManager.Instance.PlayAudioClip ("Checkpoint", 0.5f, false, false, LeanTweenType.linear);
			}
			if (checkPointCrossed != null) {
				checkPointCrossed (_addTime, _type);
			}
        }
	}

    /// <summary>
    /// Type and colour stay as they are until the next Initialize.
    /// </summary>
    public void ResetToDefaults()
    {
        _isEntered = false;
        _addTime = 0f;
    }
}
