/*
 * Maps the names of inspector-assigned fonts and sprite atlases to their array positions so
 * GetFont and GetSpriteAtlas can find them by name. Initialize must run first; until then both
 * lookups return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class RestoreComponentMonoManager : ContentsBehaviour
{
	private enum RESTORE_TYPE
	{
		FONT = 1,
		SPRITE_ATLAS,
	}

	public Font[] restoreFontArray;
	public SpriteAtlas[] restoreSpriteAtlasArray;

	private Dictionary<RESTORE_TYPE,Dictionary<string,int>> restoreIndexDictionary = new Dictionary<RESTORE_TYPE, Dictionary<string, int>>();

	public void Initialize()
	{
		var index = 0;
		if(!this.restoreIndexDictionary.ContainsKey(RESTORE_TYPE.FONT))
		{
			this.restoreIndexDictionary.Add(RESTORE_TYPE.FONT, new Dictionary<string, int>());
		}

		if(this.restoreFontArray == null)
		{
			// A null font array returns here before the atlas table is created, so every atlas
			// lookup then returns null.
			return;
		}

		for(index = 0 ; index < this.restoreFontArray.Length ; index ++)
		{
			// Dictionary.Add throws on a duplicate name, and also throws when Initialize runs a
			// second time on the same instance.
			this.restoreIndexDictionary[RESTORE_TYPE.FONT].Add(this.restoreFontArray[index].name, index);
		}

		if(!this.restoreIndexDictionary.ContainsKey(RESTORE_TYPE.SPRITE_ATLAS))
		{
			this.restoreIndexDictionary.Add(RESTORE_TYPE.SPRITE_ATLAS, new Dictionary<string, int>());
		}
		
		if(this.restoreSpriteAtlasArray == null)
		{
			return;
		}

		for(index = 0 ; index < this.restoreSpriteAtlasArray.Length ; index ++)
		{
			this.restoreIndexDictionary[RESTORE_TYPE.SPRITE_ATLAS].Add(this.restoreSpriteAtlasArray[index].name, index);
		}
	}
	
	public Font GetFont(string fontName)
	{
		if(!this.restoreIndexDictionary.ContainsKey(RESTORE_TYPE.FONT))
		{
			return null;
		}

		if(!this.restoreIndexDictionary[RESTORE_TYPE.FONT].ContainsKey(fontName))
		{
			return null;
		}

		// The stored index points into the arrays as they were at Initialize, so the arrays must
		// keep that order.
		var index = this.restoreIndexDictionary[RESTORE_TYPE.FONT][fontName];
		return this.restoreFontArray[index];
	}

	public SpriteAtlas GetSpriteAtlas(string spriteAtlasName)
	{
		if(!this.restoreIndexDictionary.ContainsKey(RESTORE_TYPE.SPRITE_ATLAS))
		{
			return null;
		}
		
		if(!this.restoreIndexDictionary[RESTORE_TYPE.SPRITE_ATLAS].ContainsKey(spriteAtlasName))
		{
			return null;
		}
		
		var index = this.restoreIndexDictionary[RESTORE_TYPE.SPRITE_ATLAS][spriteAtlasName];
		return this.restoreSpriteAtlasArray[index];
	}
}
