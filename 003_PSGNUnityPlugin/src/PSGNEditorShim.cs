/*
 * Stands in for the native layer in the Unity editor. Every call does nothing except setProperty,
 * which logs its key and value, and isPSGNReady, which always returns true. The static init lazily
 * creates the singleton that getInstance returns.
 */
using UnityEngine;
using MiniJSON;

namespace PSGNUnityPlugin {
	public class PSGNEditorShim : PSGNShimInterface {
		private static PSGNEditorShim INSTANCE = null;

		public static PSGNShimInterface getInstance() {
			init ();

			return INSTANCE;
		}
		
		/// <summary>
		/// This parameterless static init is separate from the instance init(string, string).
		/// getInstance calls it, so calling it first or not gives the same instance.
		/// </summary>
		public static void init() {
			if (INSTANCE == null) {
				INSTANCE = new PSGNEditorShim ();
				INSTANCE.setup();
			}
		}
		
		private void setup() {
			
		}

		public void started() {
		}
		
		public void paused() {

		}

		public void setBilling(string gameObject, string onSuccessCallback, string onFailCallback, string onCancelCallback, string onRestoreCallback) {

		}

		public void init(string gameObject, string callback) {

		}
		
		public void setProperty(string key, string valueParam) {
			Debug.Log ("PSGNEditorShim::setProperty Started key=" + key + " valueParam=" + valueParam);

		}
		
		public void showIcon() {
		}
		
		public void hideIcon() {
		}
		
		public void doAction(string actionParam, string jsonValue) {

		}
		
		/// <summary>
		/// Returning true lets readiness checks pass in the editor without any native side.
		/// </summary>
		public bool isPSGNReady() {
			return true;
		}
		
		public void checkLicense(string gameObject, string onCompleteCallback, string onFailCallback) {
		}
		
	}
}
