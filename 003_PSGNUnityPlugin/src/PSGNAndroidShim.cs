/*
 * Forwards each shim call to a static method on a Java class through Unity's JNI wrappers, passing
 * the current Unity activity to most of them. A lazily created singleton looks up the Java class
 * and the activity once, in setup, and keeps them in static fields that every later call uses.
 * init sets a static flag. doAction and checkLicense check that flag first and log an error,
 * naming the caller, when init has not run. They still make the Java call either way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PSGNUnityPlugin {
	public class PSGNAndroidShim : PSGNShimInterface {

		/// <summary>
		/// Both fields are set only by setup, so any call that reaches them before getInstance
		/// would find them null.
		/// </summary>
		private static AndroidJavaClass psgnUnityJavaClass;
		private static AndroidJavaObject currentActivity;

		private static PSGNAndroidShim INSTANCE = null;

		/// <summary>
		/// Set only by init and never cleared. It is read by checkPSGNInitCalledWithLog.
		/// </summary>
		private static bool initCalledFlag = false;

		public static PSGNShimInterface getInstance() {
			if (INSTANCE == null) {
				INSTANCE = new PSGNAndroidShim ();
				INSTANCE.setup();
			}
					
			return INSTANCE;

		}

		private void setup() {
			// The current thread must be attached to the Java VM before the AndroidJavaClass
			// lookups below make JNI calls.
			AndroidJNI.AttachCurrentThread ();

			psgnUnityJavaClass = new AndroidJavaClass ("com.lordario.psgn.unity.PSGNUnity");
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// Reads UnityPlayer's static currentActivity field once. Later calls reuse this
			// reference rather than reading it again.
			currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

		}

		public void started() {
			psgnUnityJavaClass.CallStatic ("PSGN_started", currentActivity);

		}

		public void paused() {
			psgnUnityJavaClass.CallStatic ("PSGN_paused", currentActivity);
		}

		public void setBilling(string gameObject, string onSuccessCallback, string onFailCallback, string onCancelCallback, string onRestoreCallback) {
			psgnUnityJavaClass.CallStatic("PSGN_setBilling", gameObject, onSuccessCallback, onFailCallback, onCancelCallback, onRestoreCallback);
		}

		public void init(string gameObject, string callback) {
			psgnUnityJavaClass.CallStatic("PSGN_init", currentActivity, gameObject, callback);
			initCalledFlag = true;
		}

		public void setProperty(string key, string valueParam) {
			psgnUnityJavaClass.CallStatic("PSGN_setProperty", currentActivity, key, valueParam);
		}

		public void showIcon() {
			psgnUnityJavaClass.CallStatic("PSGN_showIcon", currentActivity);
		}

		public void hideIcon() {
			psgnUnityJavaClass.CallStatic("PSGN_hideIcon", currentActivity);
		}

		public void doAction(string actionParam, string jsonValue) {

			// The returned flag is ignored, so a missing init only produces log output and the
			// action is still sent.
			checkPSGNInitCalledWithLog (true);
			psgnUnityJavaClass.CallStatic("PSGN_doAction", currentActivity, actionParam, jsonValue);
		}

		public bool isPSGNReady() {
			return psgnUnityJavaClass.CallStatic<bool>("PSGN_isPSGNReady");
		}

		public void checkLicense(string gameObject, string onCompleteCallback, string onFailCallback) {
			checkPSGNInitCalledWithLog (true);
			psgnUnityJavaClass.CallStatic ("PSGN_checkLicense", gameObject, onCompleteCallback, onFailCallback);

		}

		/// <summary>
		/// Frame 0 is this method, so sfArray[1] is its caller. When called from doAction, the
		/// error names doAction.
		/// </summary>
		private bool checkPSGNInitCalledWithLog(bool printStack) {

			if (!initCalledFlag) {

				System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
				System.Diagnostics.StackFrame[] sfArray = st.GetFrames();

				Debug.LogError (string.Format ("PSGN.init() should be called before calling {0} {1}", sfArray [1].GetMethod().Module.ToString(), sfArray [1].GetMethod().ToString()));

				if (printStack) {
					string stackLines = "Stack:";

					// Starting at 1 leaves this method's own frame out of the printed stack.
					for (int i = 1; i < sfArray.Length; i++) {
						stackLines += "\n" + sfArray [i].ToString ();
					}
					Debug.Log (stackLines);
				}
			}
			return initCalledFlag;
		}

	}
}
