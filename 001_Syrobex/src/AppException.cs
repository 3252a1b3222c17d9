/*
 * Couples an AppError with an exception and records it. Each constructor that takes an AppError
 * runs Init, which logs the error, appends it to a static list and writes a developer log that
 * includes the inner exception's message. Entries stay listed until ResetAppErrorAll,
 * RemoveAppError or Remove clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppException : Exception {
	/// <summary>
	/// Records nothing, because Init is not called.
	/// </summary>
	public AppException() : base() {
	}

	public AppException(AppError error) : base(error.message) {
		Init(error);
	}

	public AppException(AppError error, Exception inner) : base(error.message, inner) {
		Init(error);
	}

	private static List<AppError> appErrorList = new List<AppError>();

	public static void ResetAppErrorAll() {
		appErrorList.Clear();
	}

	public static List<AppError> GetAppErrorList() {
		return appErrorList;
	}

	public static void RemoveAppError(AppError appError) {
		if (appErrorList.Contains(appError) == true) {
			appErrorList.Remove(appError);
		}
	}

	private static void SetAppError(AppError appError, string message = ""){
		Debug.LogError(string.Format("{0}:{1}", appError.code, (string.IsNullOrEmpty(message) == true ? appError.message : message)));
		appErrorList.Add(appError);
	}

	public AppError appError {
		get; private set;
	}

	public void Remove(){
		RemoveAppError(appError);
	}

	protected void Init(AppError ae) {
		SetAppError(ae, this.Message);
		appError = ae;

		string format = "[AppError]{0}:{1}:{2}\n\n[InnerException]\n{3}\n\n[StackTrace]";
		// With no inner exception, the fourth slot of the log text formats as empty.
		string message = InnerException == null ? null : InnerException.Message;
		string logMessage = string.Format(format, ae.code, ae.title, ae.message, message);
		AppDebug.LogError(logMessage, "Develop");
	}
}
