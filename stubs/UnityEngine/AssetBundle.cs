// Stand-in for the Unity engine: AssetBundle. Bundles are Unity's own build format and are not
// read: a bundle loaded from a file or from bytes keeps its name, and an asset asked of it is a
// blank one of that name (a GameObject or component is the blank placeholder prefab, see
// Placeholder). The async loads are done at once.
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal static AssetBundle FromBytes(string name, byte[] bytes) { return bytes != null && bytes.Length > 0 ? new AssetBundle { name = name } : null; }

		/// <summary>The bundle of a file; null when there is no such file, as in Unity.</summary>
		public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null; }

		public static AssetBundle LoadFromMemory(byte[] binary) { return FromBytes("", binary); }

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			var request = new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
			request.Complete();
			return request;
		}

		public Object LoadAsset(string name, Type type) { return Placeholder.Asset(Path.GetFileNameWithoutExtension(name), type); }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		/// <summary>What the bundle holds is not known: one blank asset of the type, named after the bundle.</summary>
		public T[] LoadAllAssets<T>() where T : Object { return new[] { LoadAsset<T>(name) }; }

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}
}
