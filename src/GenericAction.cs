/*
 * Base for menu scripts; it finds the shared CurrentConfig on the CurrentConfigHolder object.
 */
using UnityEngine;

public abstract class GenericAction : MonoBehaviour {
	
	[HideInInspector]
	public CurrentConfig currentConfig;
	
	/// <summary>
	/// Not virtual, so subclasses call base.Start() themselves; without the holder, currentConfig
	/// stays unset.
	/// </summary>
	public void Start() {
		GameObject cch = GameObject.Find("CurrentConfigHolder");
		if (cch != null) {
			currentConfig = cch.GetComponent(typeof(CurrentConfig)) as CurrentConfig;
		}
	}
}
