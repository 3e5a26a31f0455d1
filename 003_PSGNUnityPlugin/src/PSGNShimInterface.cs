/*
 * Declares the calls that both the Android and editor shims implement, so callers can hold either
 * one through this type and use the same call sites on each platform.
 */
using UnityEngine;

namespace PSGNUnityPlugin {
	public interface PSGNShimInterface {
		void setBilling(string gameObject, string onSuccessCallback, string onFailCallback, string onCancelCallback, string onRestoreCallback);
		void started ();
		void paused ();
		void init(string gameObject, string callback);
		void setProperty(string key, string valueParam);
		void showIcon();
		void hideIcon();
		void doAction(string actionParam, string jsonValue);
		bool isPSGNReady();
		void checkLicense(string gameObject, string onCompleteCallback, string onFailCallback);
	}
}
