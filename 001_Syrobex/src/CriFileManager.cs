/*
 * Binds CPK archives from the temp folder onto a single CriFsBinder and reads files out of the
 * bound archives as byte arrays. Each archive name maps to one bind id, and each bind group lists
 * the archives it bound. Binding and loading run as coroutines, wrapped in ProcessIncrement and
 * ProcessDecrement around the async work. The binder is created on Awake and disposed, together
 * with all its binds, by ResetBinder on disable. A later bind creates a new binder if none exists.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class CriFileManager : ContentsBehaviour {
	public enum BIND_TYPE {
		NONE,
		MAIN_SCENE,
		TEMP,
	}

	CriFsBinder binder;

	/// <summary>
	/// One bind id per archive name, whichever group bound it; this decides whether an archive is
	/// already bound.
	/// </summary>
	IDictionary<string, uint> bindIdDic = new Dictionary<string, uint>();
	/// <summary>
	/// An archive is listed only under the group that bound it first; a later request from another
	/// group finds it already bound and does not add it to that group.
	/// </summary>
	IDictionary<BIND_TYPE, List<string>> bindList = new Dictionary<BIND_TYPE, List<string>>();

	void Awake() {
		Init();
	}

	void Init() {
		// Releases any existing binder and its binds before making a fresh one.
		ResetBinder();
		binder = new CriFsBinder();
	}

	public void BindCpk(string[] cpkFileNames, Action success = null, Action error = null, BIND_TYPE bindType = BIND_TYPE.TEMP) {
		StartCoroutine(BindCpkCoroutine(cpkFileNames, success, error, bindType));
	}

	public void BindCpk(string cpkFileName, Action success = null, Action error = null, BIND_TYPE bindType = BIND_TYPE.TEMP) {
		StartCoroutine(BindCpkCoroutine(cpkFileName, success, error, bindType));
	}

	System.Collections.IEnumerator BindCpkCoroutine(string[] cpkFileNames, Action success = null, Action error = null, BIND_TYPE bindType = BIND_TYPE.TEMP) {
		bool isError = false;
		foreach (var cpkFileName in cpkFileNames) {
			// Archives are bound one after another, and binding continues after a failure. The
			// per-archive success callback is null, and a failure only sets the flag, so the
			// caller gets exactly one success or error callback at the end.
			yield return StartCoroutine(BindCpkCoroutine(cpkFileName, null, () => {
				isError = true;
			}, bindType));
		}

		if (isError) {
			if (error != null) {
				error();
			}
		} else {
			if (success != null) {
				success();
			}
		}
	}

	System.Collections.IEnumerator BindCpkCoroutine(string cpkFileName, Action success = null, Action error = null, BIND_TYPE bindType = BIND_TYPE.TEMP) {

		// NONE reports success without binding and without touching the process count.
		if (bindType.Equals(BIND_TYPE.NONE)) {
			if (success != null) {
				success();
			}
			yield break;
		}

		// The early returns below also call ProcessDecrement, so the count is lowered after an
		// already-bound archive or a second bind request.
		ProcessIncrement();
		// An archive that is already bound succeeds at once, and the count is lowered again before
		// leaving.
		if (bindIdDic.ContainsKey(cpkFileName)) {
			if (success != null) {
				success();
			}
			ProcessDecrement();
			yield break;
		}

		// The binder is null after ResetBinder, for example after OnDisable, so it is created
		// again here.
		if (binder == null) {
			Init();
		}

		var bindRequest = CriFsUtility.BindCpk(binder, DEFINE_FILE.GetTempPathCriCpk(cpkFileName));
		yield return bindRequest.WaitForDone(this);

		// Another request for the same archive may have finished while this one waited. This
		// result is then dropped and unbound if it succeeded, and the first bind id is kept.
		if (bindIdDic.ContainsKey(cpkFileName)) {
			if (bindRequest.error == null) {
				CriFsBinder.Unbind(bindRequest.bindId);
			}
			if (success != null) {
				success();
			}
			ProcessDecrement();
			yield break;
		}

		// On failure nothing is recorded, so a later call tries to bind again.
		if (bindRequest.error != null) {
			if (error != null) {
				error();
			}
			AppDebug.LogError(string.Format("error!! cpk bind::cpkFileName:{0}\n{1}", cpkFileName, bindRequest.error), "File");
		} else {
			bindIdDic.Add(cpkFileName, bindRequest.bindId);
			AppDebug.Log(string.Format("cpk bind::cpkFileName:{0}, bindId:{1}", cpkFileName, bindRequest.bindId), "File");

			if (!bindList.ContainsKey(bindType)) {
				bindList.Add(bindType, new List<string>());
			}

			if (!bindList[bindType].Contains(cpkFileName)) {
				bindList[bindType].Add(cpkFileName);
			}

			if (success != null) {
				success();
			}
		}
		ProcessDecrement();
	}

	public void RemoveCpkFile(BIND_TYPE bindType = BIND_TYPE.TEMP) {
		if (!bindList.ContainsKey(bindType)) {
			return;
		}

		// The list is copied because Unbind removes entries from it.
		string[] cpkFileNameList = bindList[bindType].ToArray();
		Unbind(cpkFileNameList, bindType);
	}

	public void Unbind(string cpkFileName, BIND_TYPE bindType = BIND_TYPE.TEMP) {
		if (!bindList.ContainsKey(bindType)) {
			return;
		}
		if (!bindList[bindType].Contains(cpkFileName)) {
			return;
		}
		// Unbinding needs the archive in this group's list and a stored id; otherwise nothing
		// changes.
		if (!bindIdDic.ContainsKey(cpkFileName)) {
			return;
		}

		CriFsBinder.Unbind(bindIdDic[cpkFileName]);
		bindList[bindType].Remove(cpkFileName);
		bindIdDic.Remove(cpkFileName);
	}

	public void Unbind(string[] cpkFileNames, BIND_TYPE bindType = BIND_TYPE.TEMP) {
		foreach (var cpkFileName in cpkFileNames) {
			Unbind(cpkFileName, bindType);
		}
	}

	public void GetBinary(string[] fileNames, Action<Dictionary<string, byte[]>> success, Action error) {
		StartCoroutine(GetBinaryCoroutine(fileNames, success, error));
	}

	public void GetBinary(string fileName, Action<byte[]> success, Action error) {
		StartCoroutine(GetBinaryCoroutine(fileName, success, error));
	}

	/// <summary>
	/// Loads every file even after one fails, logging each failure. If any failed, error is called,
	/// and success is then still called with the bytes that did load, so both callbacks can run.
	/// </summary>
	System.Collections.IEnumerator GetBinaryCoroutine(string[] fileNames, Action<Dictionary<string, byte[]>> success = null, Action error = null) {
		ProcessIncrement();

		bool isError = false;
		Dictionary<string, byte[]> loadRequestBytes = new Dictionary<string, byte[]>();
		foreach (var fileName in fileNames) {
			var loadRequest = CriFsUtility.LoadFile(binder, fileName);
			yield return loadRequest.WaitForDone(this);
			if (loadRequest.error != null) {
				AppDebug.LogError(string.Format("error!! cpk getBinary::fileName:{0}\n{1}", fileName, loadRequest.error), "File");
				isError = true;
			} else {
				// Bytes are kept only when there is a success callback to receive them.
				if (success != null) {
					loadRequestBytes.Add(fileName, loadRequest.bytes);
				}
				AppDebug.Log(string.Format("cpk getBinary::fileName:{0}", fileName), "File");
			}
		}

		if (isError) {
			if (error != null) {
				error();
			}
		}

		if (success != null) {
			success(loadRequestBytes);
		}
		ProcessDecrement();
	}

	System.Collections.IEnumerator GetBinaryCoroutine(string fileName, Action<byte[]> success, Action error) {
		ProcessIncrement();
		var loadRequest = CriFsUtility.LoadFile(binder, fileName);
		yield return loadRequest.WaitForDone(this);
		if (loadRequest.error != null) {
			if (error != null) {
				error();
			}
			AppDebug.LogError(string.Format("error!! cpk getBinary::fileName:{0}\n{1}", fileName, loadRequest.error), "File");
		} else {
			if (success != null) {
				success(loadRequest.bytes);
			}
			AppDebug.Log(string.Format("cpk getBinary::fileName:{0}", fileName), "File");
		}
		ProcessDecrement();
	}

	public void ResetBinder() {
		if (binder == null) {
			return;
		}
		// Releases every stored bind id and then disposes the binder. bindList is not cleared, so
		// later Unbind calls for those names return at the id check.
		foreach (var value in bindIdDic) {
			CriFsBinder.Unbind(value.Value);
		}
		bindIdDic.Clear();
		binder.Dispose();
		binder = null;
	}

	void OnDisable() {
		ResetBinder();
	}
}
