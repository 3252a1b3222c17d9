// Stand-in for CRIWARE FileMajik (CRI File System): CriFsBinder, CriFsUtility and their requests.
// A bind of a CPK archive succeeds when the file is there and gets a bind id; the archive's
// contents are not read. LoadFile reads the file at the path from disk, and fails with an error when
// there is none (so a file that only lives inside a CPK is not found). Requests are done at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriFsBinder : IDisposable
{
	static uint lastBindId;
	static readonly Dictionary<uint, CriFsBinder> binds = new Dictionary<uint, CriFsBinder>();

	internal uint Bind()
	{
		binds[++lastBindId] = this;
		return lastBindId;
	}

	public static void Unbind(uint bindId) { binds.Remove(bindId); }

	public void Dispose()
	{
		foreach (var pair in new List<KeyValuePair<uint, CriFsBinder>>(binds))
		{
			if (pair.Value == this) binds.Remove(pair.Key);
		}
	}
}

public class CriFsRequest
{
	public string error { get; protected set; }

	public YieldInstruction WaitForDone(MonoBehaviour mb) { return mb.StartCoroutine(Done()); }

	static IEnumerator Done() { yield break; }
}

public class CriFsBindRequest : CriFsRequest
{
	public uint bindId { get; }

	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		if (File.Exists(path)) bindId = binder.Bind();
		else error = "CPK file not found: " + path;
	}
}

public class CriFsLoadFileRequest : CriFsRequest
{
	public byte[] bytes { get; }

	internal CriFsLoadFileRequest(string path)
	{
		if (File.Exists(path)) bytes = File.ReadAllBytes(path);
		else error = "file not found: " + path;
	}
}

public static class CriFsUtility
{
	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath) { return new CriFsBindRequest(targetBinder, srcPath); }

	public static CriFsLoadFileRequest LoadFile(CriFsBinder binder, string path) { return new CriFsLoadFileRequest(path); }
}
