using UnityEngine;
using System;

namespace SolveTia{
	public sealed class VELTEREL_EasyTestingMember : MonoBehaviour {

		public static event Action<GameObject> registerTestObject;
		// Use this for initialization
		void Start () {
			// Objects that start before any handler subscribes are registered at the next scene load.
			if (registerTestObject != null) {
				registerTestObject(this.gameObject);
			}
		}

		// A persistent object, started in an earlier scene, registers with each loaded scene's inspector.
		void OnLevelWasLoaded(int level) {
			Start();
		}
	}
}
