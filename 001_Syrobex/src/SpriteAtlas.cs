/*
 * Holds a set of sprites and finds them by name through a dictionary built on first use. A static
 * map caches atlases by name. GetSpriteAtlas fills a cache miss from Cache.GetUnityObject and
 * increments the reference count on each successful lookup. Decrement removes the entry under path
 * when the count reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スプライトアトラス
/// </summary>
public class SpriteAtlas : MonoBehaviour
{
	public Sprite[] sprites;

	/// <summary>
	/// UV産出元ID
	/// </summary>
	public string packingTag;

	IDictionary<string, Sprite> spriteDic;

	/// <summary>
	/// Resourcesからの生成物可否
	/// </summary>
	public bool isRestoreAtlas;

	/// <summary>
	/// このAtlasのローカルパス名
	/// </summary>
	[HideInInspector]
	public string path;

	/// <summary>
	/// Reference count: raised by each successful GetSpriteAtlas call, lowered by Decrement.
	/// </summary>
	int counter;

	static IDictionary<string, SpriteAtlas> spriteAtlas = new Dictionary<string, SpriteAtlas>();

	/// <summary>
	/// Sprite名に紐づいたSpriteオブジェクトの取得
	/// </summary>
	/// <param name="spriteName"></param>
	/// <returns></returns>
	public Sprite GetSprite(string spriteName)
	{
		// The lookup is built once from sprites. Two sprites with the same name make
		// Dictionary.Add throw an ArgumentException.
		if (spriteDic == null)
		{
			spriteDic = new Dictionary<string, Sprite>();
			foreach (Sprite image in sprites)
			{
				spriteDic.Add(image.name, image);
			}
		}

		// An unknown name returns null rather than throwing.
		if (spriteDic.ContainsKey(spriteName))
		{
			return spriteDic[spriteName];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Atlasそのものの参照を増やす
	/// </summary>
	public void Increment()
	{
		counter++;
	}

	/// <summary>
	/// Atlas自体の参照を減らす。ゼロになったら開放する
	/// </summary>
	public void Decrement()
	{
		counter--;
		if (counter.Equals(0))
		{
			spriteAtlas.Remove(path);
		}
	}

	/// <summary>
	/// アトラスの取得
	/// </summary>
	/// <param name="atlasName"></param>
	/// <returns></returns>
	public static SpriteAtlas GetSpriteAtlas(string atlasName)
	{
		SpriteAtlas ret = null;

		AppDebug.Log("GetSpriteAtlas : " + atlasName + ", Contains = " + spriteAtlas.ContainsKey(atlasName), "Develop");

		if (spriteAtlas.ContainsKey(atlasName))
		{// キャッシュ内に有る場合
			ret = spriteAtlas[atlasName];
		}
		else
		{// キャッシュ内に無い場合は取得
			ret = Cache.GetUnityObject(atlasName) as SpriteAtlas;
			// UnityEngine.Object overrides Equals, so a destroyed object is equal to null even
			// when the reference is not null; such a result is treated as not found.
			if (ret != null && ret.Equals(null))
			{// Destroyを意図したか判定
				ret = null;
			}
		}

        if (ret == null)
        {
            Debug.LogError("ERROR SPRITE ATLAS NOT FOUND...");
            return ret;
        }
        else
        {
            // Each successful lookup adds a reference, so each caller is expected to call
            // Decrement once when it is done.
            ret.Increment();
        }

        return ret;

	}
}
