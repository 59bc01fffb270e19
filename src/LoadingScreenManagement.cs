/*
 * Each time the loading screen appears, the free build shows a large ad and hides the full
 * content, while other builds hide the free content.
 */
using UnityEngine;

public class LoadingScreenManagement : MonoBehaviour {
	
	public Transform freeContent;
	public Transform fullContent;
	
	private void OnEnable() {
		if (CurrentConfig.BUILD_TYPE == BuildType.Free)
			AdvertiseController.ShowBigAd();
		
		if (CurrentConfig.BUILD_TYPE == BuildType.Free) {
			fullContent.gameObject.SetActiveRecursively(false);
		} else {
			freeContent.gameObject.SetActiveRecursively(false);
		}
	}
}
