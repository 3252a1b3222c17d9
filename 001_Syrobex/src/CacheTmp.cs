/*
 * Keeps three in-memory caches keyed by string: Unity objects, raw byte arrays and audio clips,
 * each in its own dictionary. Lookups go through the Contains methods, which also drop entries
 * whose value has become null, so a Get returns null both for unknown keys and for destroyed
 * objects. Only the byte cache has a size cap. Texture2D objects are destroyed when removed or
 * reset, while other objects, clips and arrays are only dropped from the dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CacheTmp {
    /// <summary>
    /// Caps only the number of distinct names in preLoadResource; the object and audio dictionaries
    /// have no limit.
    /// </summary>
    private const int MAX_CNT_PRELOAD_RESOURCE = 100;
    private IDictionary<string, byte[]> preLoadResource;
    private IDictionary<string, Object> preLoadUnityObjects;
    private IDictionary<string, AudioClip> preLoadAudioClip;

    public CacheTmp() {
        Initialize();
    }
    /// <summary>
    /// Replaces the dictionaries without destroying anything they held, unlike ResetCache.
    /// </summary>
    public void Initialize() {
        preLoadUnityObjects = new Dictionary<string, Object>();
        preLoadResource = new Dictionary<string, byte[]>();
        preLoadAudioClip = new Dictionary<string, AudioClip>();
    }
    public bool ContainsUnityObject(string key) {
        if(!preLoadUnityObjects.ContainsKey(key)) {
            return false;
        }
        // Unity overloads == so a destroyed object also compares equal to null; such stale entries
        // are pruned here, so each caller of this method cleans up as a side effect.
        if (preLoadUnityObjects[key] == null) {
            preLoadUnityObjects.Remove(key);
            return false;
        }
        return true;
    }
    public void AddUnityObject(string key, Object resource) {
        // Calling Contains first removes a stale null entry, so the key is re-added through Add
        // instead of being overwritten.
        if (ContainsUnityObject(key)) {
            preLoadUnityObjects[key] = resource;
        } else {
            preLoadUnityObjects.Add(key, resource);
        }
    }
    public Object GetUnityObject(string resourcePath) {
        Object  resource = null;
        if(ContainsUnityObject(resourcePath)) {
            resource = preLoadUnityObjects[resourcePath];
        }
        return resource;
    }
    public bool RemoveUnityObject(string resourcePath) {
        if (ContainsUnityObject(resourcePath) == true) {
            Object value = preLoadUnityObjects[resourcePath];
            // Unity's implicit bool conversion makes this true only for a live Texture2D; passing
            // true lets DestroyImmediate destroy an asset and not just a scene instance.
            if (value as Texture2D) {
                MonoBehaviour.DestroyImmediate(value, true);
            }
            AppDebug.Log("remove:" + resourcePath, "Develop");
            preLoadUnityObjects.Remove(resourcePath);
            return true;
        }
        return false;
    }
    public void DumpUnityObject() {
        foreach(string key in preLoadUnityObjects.Keys) {
            AppDebug.Log("key=" + key, "Develop");
        }
    }
    public bool ContainsPreLoadResource(string name) {
        if(!preLoadResource.ContainsKey(name)) {
            return false;
        }
        if (preLoadResource[name] == null) {
            preLoadResource.Remove(name);
            return false;
        } else {
            return true;
        }
    }
    public byte[] GetPreLoadResource(string name) {
        if (ContainsPreLoadResource(name)) {
            return preLoadResource[name];
        }
        return null;
    }
    public void AddPreLoadResource(string name, byte[] bytes) {
        // Null or empty arrays are ignored, so the cache never stores an empty entry.
        if(bytes == null || bytes.Length == 0) {
            return;
        }
        if(preLoadResource.ContainsKey(name)) {
            preLoadResource[name] = bytes;
        } else {
            preLoadResource.Add(name, bytes);
        }
        // A 101st distinct name pushes Count to 101, and one entry, the first key enumerated other
        // than name, is removed to bring it back to 100. Replacing an existing name never triggers this.
        if(preLoadResource.Count > MAX_CNT_PRELOAD_RESOURCE) {
            string key = string.Empty;
            foreach(string wkKey in preLoadResource.Keys) {
                if(wkKey == name) {
                    continue;
                }
                key = wkKey;
                break;
            }
            // Stays empty only if no key other than name was found, and then nothing is evicted.
            if(!string.IsNullOrEmpty(key)) {
                RemovePreLoadResource(key);
            }
        }
    }
    public void RemovePreLoadResource(string name) {
        if(preLoadResource.ContainsKey(name)) {
            preLoadResource[name] = null;
            preLoadResource.Remove(name);
        }
    }
    public bool ContainsPreLoadAudioClip(string name) {
        if (preLoadAudioClip.ContainsKey(name)) {
            if (preLoadAudioClip[name] == null) {
                preLoadAudioClip.Remove(name);
            } else {
                return true;
            }
        }
        return false;
    }
    public AudioClip GetPreLoadAudioClip(string name) {
        if (ContainsPreLoadAudioClip(name)) {
            return preLoadAudioClip[name];
        }
        return null;
    }
    public void AddPreLoadAudioClip(string name, AudioClip audio) {
        // Unlike the byte cache, a null or empty name is rejected here as well.
        if(string.IsNullOrEmpty(name) || audio == null) {
            return;
        }
        if(preLoadAudioClip.ContainsKey(name)) {
            preLoadAudioClip[name] = audio;
        } else {
            preLoadAudioClip.Add(name, audio);
        }
    }
    public bool RemovePreLoadAudioClip(string name) {
        // Returns true whenever the key exists, even if its clip was already destroyed.
        if(preLoadAudioClip.ContainsKey(name)) {
            preLoadAudioClip.Remove(name);
            return true;
        }
        return false;
    }
    public void ResetCache() {
        AppDebug.Log("ResetCache: preloadObject:" + preLoadUnityObjects.Count +
            ", preLoadAudio:" + preLoadAudioClip.Count +
            ", preLoadResource:" + preLoadResource.Count, "Develop");
        // Textures must be destroyed before Clear, since afterwards the cache no longer holds
        // references to them; audio clips and byte arrays are only released.
        foreach(KeyValuePair<string, Object> pair in preLoadUnityObjects) {
            if(pair.Value is Texture2D) {
                MonoBehaviour.DestroyImmediate(pair.Value, true);
            }
        }
        preLoadUnityObjects.Clear();
        preLoadAudioClip.Clear();
        preLoadResource.Clear();
    }
}
