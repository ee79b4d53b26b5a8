/*
 * On Start, asks Firebase to check and fix its dependencies. When they are available, it sets the
 * static IsReady flag and enables analytics collection; otherwise it logs an error with the
 * status.
 */
using UnityEngine;
using FluxCore;
using Firebase.Analytics;
using Firebase;

public class FirebaseInit : MonoBehaviour {
	public static bool IsReady {get; private set;}
	protected void Start () {
		Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
		var dependencyStatus = task.Result;
		if (dependencyStatus == Firebase.DependencyStatus.Available) {
			IsReady = true;
			FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
		} else {
			LogManager.sendLogErrorEvent("Could not resolve all Firebase dependencies: " + dependencyStatus);
		}
	});
	}
}
