/*
 * Removes its own component from the GameObject as soon as Start runs.
 */
using UnityEngine;

namespace MeshBrush {
	public class SaveCombinedMesh : MonoBehaviour {
		void Start () {
			Destroy(this);
		}
	}
}
