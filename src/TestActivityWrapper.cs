/*
 * On Start, attaches the current thread to the Java VM, calls the static Java method getJavaMsg
 * and logs its returned string between marker lines at error level.
 */
using UnityEngine;

public class TestActivityWrapper : MonoBehaviour {
  public TestActivityWrapper() {}
  
  public void Start() {
    AndroidJNI.AttachCurrentThread();
    PrintJavaMsg();
  }
  
	public void PrintJavaMsg() {
		Debug.LogError("Let's call Drzwa..");
		string myval = "To jeszcze nie z java";
		using( AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) {
			using( AndroidJavaObject obj = jc.GetStatic<AndroidJavaObject>("currentActivity") ) {
				using( AndroidJavaClass cls = new AndroidJavaClass("pl.brasavo.racer.TestActivity") ) {
					Debug.LogError("****************");
					// Replaces the placeholder text with the Java return value. An exception from this
					// call propagates and skips the final logs.
					myval = cls.CallStatic<string>("getJavaMsg");
					Debug.LogError("****************");
				}
			}
		}
		Debug.LogError("=============================");
		Debug.LogError(myval);
		Debug.LogError("=============================");
	}
}
