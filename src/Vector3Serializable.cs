using UnityEngine;

[System.Serializable]
public class Vector3Serializable {

	/// <summary>
	/// Fields are private, so serializers that write only public members, such as Unity's
	/// JsonUtility, skip them; BinaryFormatter keeps them.
	/// </summary>
	[Newtonsoft.Json.JsonProperty]
	private float x;
	[Newtonsoft.Json.JsonProperty]
	private float y;
	[Newtonsoft.Json.JsonProperty]
	private float z;

	public Vector3Serializable() {;}

	public Vector3Serializable(Vector3 vec3) {
		x = vec3.x;
		y = vec3.y;
		z = vec3.z;
	}

	/// <summary>
	/// Converts a Vector3 object into a Vector3 serializable
	/// </summary>
	/// <returns> A Vector3 Serializable</returns>
	/// <param name="vec3">The vector3 being passed</param>
	public static implicit operator Vector3Serializable(Vector3 vec3) {
		return new Vector3Serializable(vec3);
	}

	/// <summary>
	/// Converts a Vector3 Serializable into a Vector3
	/// </summary>
	/// <returns> The Vector3 Serializeable converted to a Vector3 object.</returns>
	/// <param name="vec3s">The vector3 serializable that is to be converted</param>
	public static explicit operator Vector3(Vector3Serializable vec3s) {
		// A null argument throws here.
		return new Vector3(vec3s.x, vec3s.y, vec3s.z);
	}

}
