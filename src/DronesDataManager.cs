/*
 * Loads drone definitions and per-class customization data from two XML text assets into lookup
 * tables, then answers queries about drones and updates purchase and selection state. Init must
 * run first: it parses the drones into an ID dictionary, an ordered ID list and a level-to-drones
 * unlock map, then parses the class data, and only then subscribes to item balance and level-up
 * events before invoking the callback. Each level-up announces the drones registered for that
 * exact level. A positive balance of either of two specific items unlocks, selects and loads a
 * drone. Purchases are written to GameDataManager, then bought drones are recounted and the game
 * is saved.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using VELTEREL_LS_LocalizationSystem;

public class DronesDataManager : VELTEREL_DR_Singleton<DronesDataManager>, IInitCallBack
{
	public const float RecolorCostPercentage = 0.5f;


	public TextAsset DronesDataXML;
	public TextAsset DronesCommonXML;
	
	//PRIVATE
	Dictionary<string,DroneData> _dronesDataDict = new Dictionary<string, DroneData>();	
	Dictionary<DroneData.DroneClass,DroneCommonData> _dronesCommonDataDict = new Dictionary<DroneData.DroneClass, DroneCommonData>();

	List<string> dronesList = new List<string>();
	Dictionary<int,List<string>> droneUnlocksForXPLevel = new Dictionary<int, List<string>>();

	//EVENTS
	public static event System.Action<string> loadDrone;

	/// <summary>
	/// Parsing happens before event subscription and before the callback, so the event handlers and
	/// the code run after Init see filled tables.
	/// </summary>
	public void Init(System.Action callBack)
	{
		LoadDronesData();
		LoadDronesCommonData();


		RalraTo.VirtualItem.onItemBalanceUpdated += VirtualItem_onItemBalanceUpdated;
		ProgressionManager.onLevelUp += ProgressionManager_onLevelUp;

		callBack.Invoke();
		UISplashScreen.UnRegisterSingleton (gameObject);

	}

	void ProgressionManager_onLevelUp (int newLevel)
	{
		CheckForDroneUnlocks(newLevel);
	}

	//This checks if it is time to unlock a new drone
	void CheckForDroneUnlocks(int newLevel)
	{
		// Only drones whose LevelReq equals the new level exactly are announced, each with one top
		// notification that uses its display name and ID.
		if( droneUnlocksForXPLevel.ContainsKey(newLevel))
		{
			List<string> drones = droneUnlocksForXPLevel[newLevel];
			for(int i=0; i<drones.Count; i++)
			{
				VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_DR_Strings.UNLOCKED+" "+ GetDroneDataFor(drones[i])._name, drones[i], UISystem.NotificationLocation.Top);
			}
		}
	}
	void VirtualItem_onItemBalanceUpdated(RalraTo.VirtualItem item, int balance, int amtAdded)
	{
		// This runs on every balance update of these items, so any later update with a positive
		// balance repeats the unlock, the selection and the load.
		if( item.ItemID.Equals("velterel_dr_starter_pack") && balance>0)
		{
			UnlockDrone("orca");
			SetCurrentSelectedDrone("orca");
			LoadDrone("orca");
		}
		if( item.ItemID.Equals("velterel_dr_falconx") && balance>0)
		{
			UnlockDrone("falconx");
			SetCurrentSelectedDrone("falconx");
			LoadDrone("falconx");
		}

	}


	void LoadDronesCommonData()
	{
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, external DTDs or entities are not fetched while the XML loads.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(DronesCommonXML.text); // load the file.
		// The returned document replaces the loaded one before any nodes are read.
		xmlDoc = XMLEncrypter.CheckForEncryption(xmlDoc);


		// The second top-level node is taken as the root, so exactly one node, such as a
		// declaration, must come before it; each child's id attribute names a class.
		XmlNodeList Nodes = xmlDoc.ChildNodes [1].ChildNodes;
		
		for(int i=0; i<Nodes.Count; i++)
		{
			string classCode = Nodes[i].Attributes["id"].Value;
			LoadClassTypeData(classCode,Nodes[i]);
		}
	}

	void LoadClassTypeData(string classCode, XmlNode droneClassData)
	{
		DroneCommonData classData = new DroneCommonData();
		XmlNodeList Nodes = droneClassData.ChildNodes;
		// Unknown child elements are ignored and missing ones leave their cost at zero; the three
		// elements with level requirements must carry a levelReq attribute.
		for(int i=0; i<Nodes.Count; i++)
		{
			switch(Nodes[i].Name)
			{
			case "PaintCost":
				classData._paintCost = int.Parse(Nodes[i].InnerXml);
				break;
			case "NamePlateCost":
				classData._namePlateCost =  int.Parse(Nodes[i].InnerXml);
				classData._namePlateLevelReq =  int.Parse(Nodes[i].Attributes["levelReq"].Value);

				break;
			case "NormalLightCost":
				classData._normalLightCost =  int.Parse(Nodes[i].InnerXml);
				classData._normalLightLevelReq =  int.Parse(Nodes[i].Attributes["levelReq"].Value);
				break;
			case "StrobesLightCost":
				classData._strobesCost=  int.Parse(Nodes[i].InnerXml);
				classData._strobesLevelReq =  int.Parse(Nodes[i].Attributes["levelReq"].Value);
				break;

			}
		}

		// A code other than C, B, A or S drops the parsed data, and a class listed twice makes Add
		// throw.
		switch(classCode)
		{
		case "C":
			classData._class = DroneData.DroneClass.C;

			_dronesCommonDataDict.Add(DroneData.DroneClass.C, classData);
			break;
		case "B":
			classData._class = DroneData.DroneClass.B;
			_dronesCommonDataDict.Add(DroneData.DroneClass.B, classData);
			break;
		case "A":
			classData._class = DroneData.DroneClass.A;
			_dronesCommonDataDict.Add(DroneData.DroneClass.A, classData);
			break;
		case "S":
			classData._class = DroneData.DroneClass.S;
			_dronesCommonDataDict.Add(DroneData.DroneClass.S, classData);
			break;
		}
	}
	void LoadDronesData()
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		
		xmlDoc.LoadXml(DronesDataXML.text); // load the file.
		xmlDoc = XMLEncrypter.CheckForEncryption(xmlDoc);
		
		XmlNodeList DronesNodes = xmlDoc.ChildNodes [1].ChildNodes;
		
		for(int i=0; i<DronesNodes.Count; i++)
		{
			XmlNodeList Nodes = DronesNodes[i].ChildNodes;
			DroneData droneData = new DroneData();
			
			// Children are applied in document order, so ID must come before LevelReq, or the
			// unlock map records a null ID.
			for(int j=0; j<Nodes.Count; j++)
			{
				AddDroneParam(Nodes[j],ref droneData);
			}

			// A repeated ID keeps the first drone's data, yet the list below still gets the ID
			// again, which raises both the drone count and the bought total.
			if(!_dronesDataDict.ContainsKey(droneData._id))
			{
				_dronesDataDict.Add(droneData._id,droneData);
			}

			// List order follows the XML, and the entry at index 0 serves as the default drone.
			dronesList.Add(droneData._id);
		}
	}
	
	void AddDroneParam(XmlNode param, ref DroneData drdata)
	{			
		switch(param.Name)
		{				
		case "ID":
			drdata._id = param.InnerXml; 
			break;
		case "Name":
			drdata._name = param.InnerXml;
			break;
		case "Class":
			switch(param.InnerXml)
			{
			case "S":
				drdata._class = DroneData.DroneClass.S;
				break;
			case "A":
				drdata._class = DroneData.DroneClass.A;
				break;
			case "B":
				drdata._class = DroneData.DroneClass.B;
				break;
			case "C":
				drdata._class = DroneData.DroneClass.C;
				break;
			}
			break;
		case "Power":
			drdata._power = int.Parse(param.InnerXml); 
			break;
		case "Handling":
			drdata._handling =  int.Parse(param.InnerXml); 
			break;
		case "Aerodynamics":
			drdata._aerodynamics = int.Parse(param.InnerXml); 
			break;
		case "CostInCash":
			drdata._priceInCash = int.Parse(param.InnerXml); 
			break;
		case "CostInGold":
			drdata._priceInGold = int.Parse(param.InnerXml); 
			break;
		case "DirectPurchaseProdID":
			drdata._directPurchaseProductID = param.InnerXml; 
			break;
		case "Paint":
			drdata._defaultPaintColor = param.InnerXml; 
			break;
		case "IsDefaultDrone":
			// Only the element's presence matters; its content is ignored.
			drdata._isDefDrone = true;
			break;
		case "LevelReq":
			int levelReq = int.Parse(param.InnerXml);
			drdata._levelReq = levelReq;
			// Builds the level-to-IDs map used by CheckForDroneUnlocks; for example, two drones
			// with LevelReq 5 give the entry 5 with both IDs in XML order.
			if(!droneUnlocksForXPLevel.ContainsKey(levelReq))
			{
				droneUnlocksForXPLevel.Add(levelReq, new List<string>());
			}
			droneUnlocksForXPLevel[levelReq].Add(drdata._id);
			break;
		case "XPBoost":
			// XPBoost and CashBoost share one boost slot, so if a drone has both, the later
			// element wins.
			drdata._boostData._boostPercentage = int.Parse(param.InnerXml);
			drdata._boostData._boostType = DroneBoostType.XP;
			break;
		case "CashBoost":
			drdata._boostData._boostPercentage = int.Parse(param.InnerXml);
			drdata._boostData._boostType = DroneBoostType.Cash;
			break;
		case "NotCustomizable":
			drdata._isNotCustomizable = true;
			break;

		case "DefLightType":
			// Any value other than those listed leaves the enum's default in place.
			switch(param.InnerXml)
			{
			case "None":
				drdata._defLightType = DroneLightsData.LightType.None;
				break;
			case "Normal":
				drdata._defLightType = DroneLightsData.LightType.Normal;
				break;
			case "Strobes":
				drdata._defLightType = DroneLightsData.LightType.Strobes;
				break;
			}
			break;
		case "DefLightColorType":
			switch(param.InnerXml)
			{
			case "Normal":
				drdata._defLightColorType = DroneLightsData.LightColorType.Normal;
				break;
			case "Preconfigured":
				drdata._defLightColorType = DroneLightsData.LightColorType.Preconfigured;
				break;
			}
			break;
		case "DefLightColor":
			drdata._defLightColor = param.InnerXml; 
			break;
		case "DefNamePlateText":
			drdata._defNamePlateText = param.InnerXml; 
			break;
		}
	}
	
	public DroneData GetDroneDataFor(string droneID)
	{
		// A null or unknown ID returns null instead of throwing.
		if((droneID!=null) && _dronesDataDict.ContainsKey(droneID))
		{
			return _dronesDataDict[droneID];
		}

		return null;
	}

	public DroneData GetCurrentViewingDroneData()
	{
		string droneID = CurrentGame.currViewingDrone;

		// An ID that is missing from the list falls back to the first drone in the XML.
		if(!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(droneID))
		{
			droneID = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID();
		}
		
		return GetDroneDataFor(droneID);
	}

	public List<string> GetAllDroneIDS()
	{
		return dronesList;
	}

	public int GetDronesCount()
	{
		return dronesList.Count;
	}

	public string GetDefaultDroneID()
	{
		// This throws if no drones were loaded.
		return dronesList[0];
	}

	public string GetDroneNameForID(string droneID)
	{
		if(_dronesDataDict.ContainsKey(droneID))
		{
			return _dronesDataDict[droneID]._name;
		}
		// An unknown ID is returned unchanged as its own display name.
		return droneID;
	}

	public bool DoesDroneExist(string id)
	{
		if(id==null)
		{
			return false;
		}


		if(dronesList.Contains(id))
		{
			return true;
		}else{
			return false;
		}
	}

	//Returns the currently selected drone in the race menu. 
	public string GetCurrentSelectedDrone()
	{
		// Falls back to the first drone when the stored selection is null or not in the list.
		if(DoesDroneExist(CurrentGame.currSelectedDrone))
		{
			return CurrentGame.currSelectedDrone;
		}else{
			return GetDefaultDroneID();
		}
	}

	//------------------------------------------------------------------Common mehods
	
	public string GetSpriteNameForDroneClass(DroneData.DroneClass c)
	{
		// For class S this yields "ClassSIcon".
		return "Class"+c.ToString()+"Icon";
	}
	
	public DroneCommonData GetDroneCommonDataForDrone(string droneID)
	{
		// Unknown IDs fall back to the default drone, so the data lookup below does not return
		// null for them.
		if(!DoesDroneExist(droneID))
		{
			droneID = GetDefaultDroneID();
		}

		DroneData droneData = GetDroneDataFor(droneID);
		return GetDroneCommonDataForClass(droneData._class);
	}
	
	public DroneCommonData GetDroneCommonDataForClass(DroneData.DroneClass classType)
	{
		// Throws KeyNotFoundException when the common XML had no entry for the class.
		return _dronesCommonDataDict[classType];
	}

	public DroneData.DroneClass GetDroneClassForDrone(string droneID)
	{
		if(!DoesDroneExist(droneID))
		{
			droneID = GetDefaultDroneID();
		}
		DroneData drData = GetDroneDataFor(droneID);		
		return drData._class;
	}

	public List<DroneData.DroneClass> GetAllDroneClasses()
	{
		// Builds a new list in C, B, A, S order on each call.
		List<DroneData.DroneClass> allClasses = new List<DroneData.DroneClass>();
		allClasses.Add(DroneData.DroneClass.C);
		allClasses.Add(DroneData.DroneClass.B);
		allClasses.Add(DroneData.DroneClass.A);
		allClasses.Add(DroneData.DroneClass.S);
		return allClasses;	
	}

	//BUY DRONE
	public void UnlockDrone(string droneID)
	{
		//This writed it to the state right away in the game state object
		VELTEREL_DR_Singleton<GameDataManager>.Instance.SetDroneBought(droneID);

		//This must be called after unlockign a drone
		UpdateDronesBoughtStat();
	}

	//This must be called after unlockign a drone
	public void UpdateDronesBoughtStat()
	{
		// The count is read from GameDataManager state, so it must run after SetDroneBought for
		// the new drone to be included.
		int totalBought = GetTotalDronesBought();
		
		VELTEREL_DR_Singleton<GameStatistics>.Instance.LogMaxStat("STAT_DRONES_BOUGHT", totalBought);

		// Saves through GameDataManager after the stat has been logged.
		VELTEREL_DR_Singleton<GameDataManager>.Instance.Save();
	}
	
	public void LoadDrone(string droneID)
	{
		// With no subscribers nothing happens; otherwise each subscriber receives the ID.
		if (loadDrone!=null)
		{
			loadDrone(droneID);
		}
	}
		
	public void SetCurrentSelectedDrone(string droneID)
	{
		// Both the race selection and the viewed drone move to the new ID before it is stored
		// through GameDataManager.
		CurrentGame.currSelectedDrone = droneID;
		CurrentGame.currViewingDrone = droneID;

		VELTEREL_DR_Singleton<GameDataManager>.Instance.SetCurrentSelectedDroneID(droneID);
	}


	public int GetTotalDronesBought()
	{
		int totalDrones = 0;
		for(int i=0; i<dronesList.Count; i++)
		{
			// Each listed ID is checked against saved state; for example, three listed drones with
			// two marked bought give 2.
			GDM_DroneData gdmDrData = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneDataFor(dronesList[i]);
			
			if(gdmDrData.isBought)
			{
				totalDrones++;
			}
		}
		
		return totalDrones;
	}
}
