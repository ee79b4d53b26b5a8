/*
 * From Awake, listens to Unity's log stream. It forwards each Exception-level message to
 * LogManager as an error, with its stack trace and the current call stack appended.
 */
using UnityEngine;
using FluxCore;

public class GlobalExceptionHandler : MonoBehaviour {
	string uncaughtExceptionStackTrace;
	void Awake(){
		Application.logMessageReceived += new Application.LogCallback(HandleException);
	}

	void HandleException(string condition, string stackTrace, LogType type) {
		if(type == LogType.Exception){
			uncaughtExceptionStackTrace = condition + "\n" + stackTrace + StackTraceUtility.ExtractStackTrace();
			LogManager.sendLogErrorEvent(uncaughtExceptionStackTrace);
		}
	}
}
