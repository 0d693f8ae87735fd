using System.Collections.Generic;

/// <summary>
/// An objective keyed by id, with its targets in order; saved inside SaveData.
/// </summary>
public class VELTEREL_DR_Objective
{
	public string id;
	public List<VELTEREL_DR_ObjectiveTarget> targets = new List<VELTEREL_DR_ObjectiveTarget>();
}
