/*
 * Holds public fields of many types, arrays, lists, nested lists and dictionaries, and fills
 * several at Start with sample data. This gives a target with varied field shapes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestScript : MonoBehaviour {
	public byte testByte;
	public sbyte testSByte;
	public int testInt;
	public float testFloat;
	public double testDouble;
	public char testChar;
	public string testString;
	public Vector3 testv3;
	public Vector2 testv2;
	public Color testColor;
	public GameObject testGo;
	public int[] testIntArr = new int[5];
	public List<int> testList = new List<int>();
	public List<GameObject> testGOList = new List<GameObject>();
	public List<List<string>> nestedStrList = new List<List<string>>();
	public Dictionary<string, GameObject> testDict = new Dictionary<string, GameObject>();
	public Dictionary<string, List<string>> testNestedDict = new Dictionary<string, List<string>>();
	public List<Color> colorList = new List<Color>();
	public List<VELTEREL_ET_Message.MessageType> msgTypes = new List<VELTEREL_ET_Message.MessageType>();
	public VELTEREL_ET_Message.MessageType msgType;
	public bool testBool;
	public Color[] colorsArr = new Color[5];

	// Use this for initialization
	void Start () {
		for (int i = 0; i < 3; i++)
		{
			nestedStrList.Add(new List<string>());
			for (int j = 0; j < 4; j++)
			{
				// Builds three lists of four strings each, formed by concatenating i and j, so i =
				// 1, j = 2 gives "12".
				nestedStrList[i].Add(i + string.Empty + j);
			}
		}
		for (int i = 0; i < 5; i++)
		{
			// Five keys, "Key0" to "Key4", all map to this same GameObject. Add throws on
			// duplicates, so Start must run only once.
			testDict.Add("Key"+i, this.gameObject);
		}
		for (int i = 0; i < 4; i++)
		{
			// Keys "Val0" to "Val3" each get three items, such as "Planes0", "Cars0" and "Bikes0".
			testNestedDict.Add("Val"+i, new List<string>());
			testNestedDict["Val"+i].Add("Planes"+i);
			testNestedDict["Val"+i].Add("Cars"+i);
			testNestedDict["Val"+i].Add("Bikes"+i);
		}
		testGo = this.gameObject;
	}
}
