/*
 * Static helpers: random picks from arrays and lists, and int-to-enum conversion. Resource loading
 * goes through Cache, and reflection lookups cover types, subclasses, attributes and static
 * fields. Other helpers trim an asset path to its Resources-relative form and produce MD5 hex
 * digests. The methods stand alone except GetPreLoadPrefab, which wraps GetPreLoadObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;

public static class SystemUtility
{
    public static T GetRandomValueFromArray<T>(T[] array)
    {
        // Null or empty input returns default(T). Otherwise Random.Range's int overload excludes
        // its upper bound, so the index falls in 0..Length-1.
        if (array == null || array.Length == 0)
        { return default(T); }
        else
        {
            return array[UnityEngine.Random.Range(0, array.Length)];
        }
    }

    public static T GetRandomValueFromArray<T>(List<T> array)
    {
        if (array == null || array.Count == 0)
        { return default(T); }
        else
        { return array[UnityEngine.Random.Range(0, array.Count)]; }
    }

    public static T1 ConvertEnumVaule<T1>(int value)
    {
        // Enum.ToObject accepts values with no named member, so an undefined int still yields a
        // T1; it throws if T1 is not an enum.
        return (T1)Enum.ToObject(typeof(T1), value);
    }

    public static T GetPreLoadObject<T>(string prefabPath) where T : UnityEngine.Object
    {
        T ResObject = null;
        // On a miss, whatever Resources.Load returns is passed to the cache under the path with
        // the PANEL type, including null when nothing is at the path. On a hit, "as T" gives null
        // if the cached object is of another type.
        if(!Cache.ContainsUnityObject(prefabPath))
        {
            ResObject = UnityEngine.Resources.Load<T>(prefabPath);
            Cache.AddUnityObject(prefabPath, ResObject, Cache.CACHE_TYPE.PANEL);
        }
        else ResObject = Cache.GetUnityObject(prefabPath) as T;
        return ResObject;
    }

    public static GameObject GetPreLoadPrefab(string prefabPath)
    {
        return GetPreLoadObject<GameObject>(prefabPath);
    }

    /// <summary>
    /// Searches in three stages and returns the first hit. First Type.GetType is tried. Then, only
    /// when shortName is true, the executing assembly is scanned, comparing the bare Name without
    /// namespace. Last, GetType is called on each assembly the executing one references. Returns
    /// null when all stages miss.
    /// </summary>
    public static Type GetType(string name, bool shortName = false)
    {
        //---------------------------------------------------------------------
        // 該当するクラスを取得する
        //---------------------------------------------------------------------
        Type result = Type.GetType(name);
        if (result != null)
        {
            return result;
        }
        //---------------------------------------------------------------------

        //---------------------------------------------------------------------
        // Assemblyに見つからない場合には名前空間を含めて再検索する
        // (scriptで作成したクラスはこれに引っかかるはず)
        //---------------------------------------------------------------------
        Assembly asm = Assembly.GetExecutingAssembly();
        if (shortName)
        {
            foreach (Type t in asm.GetTypes())
            {
                if (t.Name == name)
                {
                    return t;
                }
            }
        }
        //---------------------------------------------------------------------
        // AddComponentMenuはコンポーネント限定しか出来ないようなので・・・
        // (Type.GetTypeで対象の型が取得できなかったら検索)
        //---------------------------------------------------------------------
        AssemblyName[] names = asm.GetReferencedAssemblies();
        foreach (AssemblyName assemblyName in names)
        {
            Assembly assembly = Assembly.Load(assemblyName);
            if (assembly != null)
            {
                result = assembly.GetType(name);
                if (result != null)
                {
                    return result;
                }
            }
        }
        //---------------------------------------------------------------------

        return null;
    }

    public static Type[] GetAssemblyTypes(Type type)
    {
        List<Type> list = new List<Type>();
        Assembly asm = Assembly.GetExecutingAssembly();
        foreach (Type t in asm.GetTypes())
        {
            if (type.IsInterface)
            {
                // For an interface, IsAssignableFrom also matches the interface itself and any
                // interface extending it, so the result includes the given type. For a class,
                // IsSubclassOf excludes the class itself. Only the executing assembly is scanned.
                if (t.IsSubclassOf(type) || type.IsAssignableFrom(t))
                {
                    list.Add(t);
                }
            }
            else
            {
                if (t.IsSubclassOf(type))
                {
                    list.Add(t);
                }
            }
        }
        return list.ToArray();
    }

    //---------------------------------------------------------------------
    // Typeから指定したAttributeを取得
    //---------------------------------------------------------------------
    public static T GetCustomAttribute<T>(Type type) where T : class
    {
        // inherit is true, so attributes declared on base classes count. The first match is
        // returned, and null when there is none.
        object[] attributes = type.GetCustomAttributes(typeof(T), true);
        if (attributes.Length > 0)
        {
            return attributes[0] as T;
        }
        return null;
    }

    public static string GetResourcePath(string assetPath)
    {
        if (string.IsNullOrEmpty(assetPath)) return null;
        // Resourcesという文字列の出現位置を探します。無かったらnull
        int resourcesIndex = assetPath.IndexOf("Resources");
        if (resourcesIndex == -1) return null;
        // 拡張子がprefabでなかったらnull
        if (Path.GetExtension(assetPath) != ".prefab") return null;
        // "Resources"の文字数+"/"の文字数だけ加える
        int charIndex = resourcesIndex + "Resources".Length + 1;
        // Example: "Assets/Game/Resources/UI/Panel.prefab" has "Resources" at index 12, so
        // charIndex is 22 and the length is 37 - (22 + 7) = 8, giving "UI/Panel". The first
        // occurrence of "Resources" decides the cut.
        return assetPath.Substring(charIndex, (assetPath.Length - (charIndex + ".prefab".Length)));
    }

    /// <summary>
    /// nameList and valueList stay aligned: the name and the value at one index belong to the same
    /// field.
    /// </summary>
    public static void GetVariableList<T>(Type classtype, out List<string> nameList, out List<T> valueList)
    {
        nameList = new List<string>();
        valueList = new List<T>();
        // GetFields() with no flags returns only public fields, instance and static. Only static
        // fields are taken, since there is no instance to read from. A field is
        // taken only on an exact FieldType match, so derived or nullable types are skipped.
        FieldInfo[] infoArray = classtype.GetFields();
        foreach(FieldInfo fInfo in infoArray)
        {
            if (fInfo.FieldType == typeof(T) && fInfo.IsStatic)
            {
                nameList.Add(fInfo.Name);
                valueList.Add((T)fInfo.GetValue(null));
            }
        }
    }

    //---------------------------------------------------------------------
    // MD5値を計算する
    //---------------------------------------------------------------------
    public static string ComputeHashMD5(byte[] bytes)
    {
        using(var md5 = new MD5CryptoServiceProvider())
        {
            var hashBytes = md5.ComputeHash(bytes);
            // The 16-byte hash becomes 32 uppercase hex digits once BitConverter's dashes are
            // removed.
            return BitConverter.ToString(hashBytes).Replace("-", string.Empty);
        }
    }
}
