/*
 * On Start, announces its GameObject through the static registerTestObject event; only handlers
 * subscribed by then receive it.
 */
using UnityEngine;
using System;

namespace SolveTia{
	public sealed class VELTEREL_EasyTestingMember : MonoBehaviour {

		public static event Action<GameObject> registerTestObject;
		// Use this for initialization
		void Start () {
			if (registerTestObject != null) {
				registerTestObject(this.gameObject);
			}
		}
	}
}
