/*
 * Bobs the cube vertically and, every frame, re-applies its color, name, label text and renderer
 * visibility from private fields. Start paints the cube, records its position and fills a
 * dictionary and a custom-class instance with sample nested data. Start must run before Update,
 * because Update keeps the x and z values stored in cubePos.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CubeScript : MonoBehaviour {
	Vector3 cubePos;
	TestStruct testStruct;
	Color cubeColor = Color.red;
	string cubeName = "Cube";
	bool isVisible = true;
	float speed = 2.0f;
	Dictionary<string, object> genericDictionary = new Dictionary<string, object>();
	TestCustomClassET custClassET = new TestCustomClassET();
	public Text NameText;

	void Start () {
		this.gameObject.GetComponent<Renderer>().material.color = cubeColor;
		cubePos = this.transform.position;
		testStruct.intval = 2;
		testStruct.floatval = 5.5f;
		PopulateDictionary();
	}
	
	// Update is called once per frame
	void Update () {
		// The step is sin(Time.time) * deltaTime * speed, so with speed 2, deltaTime 0.016 and sin
		// 1 the cube rises 0.032 units this frame. Near zero on average over time, so it
		// oscillates rather than drifts.
		cubePos = new Vector3(cubePos.x, (this.transform.position.y + Mathf.Sin(Time.time) * Time.deltaTime * this.speed), cubePos.z);
		this.gameObject.transform.position = cubePos;
		// Re-applying these fields each frame makes a change to them appear on the next frame.
		this.gameObject.GetComponent<Renderer>().material.color = cubeColor;
		cubePos = this.transform.position;
		this.name = cubeName;
		NameText.text = cubeName;
		this.gameObject.GetComponent<Renderer>().enabled =isVisible;
	}

	struct TestStruct
    {
        public int intval;
        public float floatval;
    }

	void PopulateDictionary(){
		// Dictionary.Add throws on a duplicate key, so this method can run only once per instance.
		genericDictionary.Add("Colors", new List<object>());
		genericDictionary.Add("Names", new List<object>());
		genericDictionary.Add("Float", 24.5f);

		// This cast holds because the "Colors" entry was stored just above as a List<object>.
		List<object> genericColorsList = (List<object>)genericDictionary["Colors"];
		genericColorsList.Add(Color.red);
		genericColorsList.Add(Color.blue);
		genericColorsList.Add(Color.green);
		genericColorsList.Add(Color.yellow);

		List<object> genericNamesList = (List<object>)genericDictionary["Names"];
		genericNamesList.Add("Companion Cube");
		genericNamesList.Add("Black Mesa");
		genericNamesList.Add("Cake");

		custClassET.str = "String Value";
		custClassET.intval = 24;
		custClassET.floatval = 69.69f;
		custClassET.genericList = new List<object>();
		custClassET.genericList.Add(24);
		List<string> custListStrings = new List<string>();
		custListStrings.Add("str1");
		custListStrings.Add("str2");
		custListStrings.Add("str3");
		// The generic list now mixes element types: an int followed by a List<string>.
		custClassET.genericList.Add(custListStrings);
		custClassET.genericDict = new Dictionary<string, object>();
		custClassET.genericDict.Add("key 1", "Dict Val");

	}

	

}

public class TestCustomClassET
{
	public string str;
	public int intval;
	public float floatval;
	public List<object> genericList;
	public Dictionary<string, object> genericDict;
}
