/*
 * A ScriptableObject that frees assets from memory. UnloadAssets passes every non-null entry of
 * the Shaders and Fonts arrays to Resources.UnloadAsset. It then searches all loaded Font objects
 * and also unloads those whose name begins with a fixed prefix.
 */
using System;
using UnityEngine;

/// <summary>
/// 不要になったアセットをアンロードするためのデータを持っているSriptbaleObject
/// </summary>
public class AssetUnloader : ScriptableObject
{
    public Shader[] Shaders;

    public Font[] Fonts;

    /// <summary>
    /// シーン切り替え時に古いシーンのアセットをアンロードする
    /// </summary>
    public void UnloadAssets()
    {
        foreach (Shader shader in Shaders)
        {
            if (shader != null)
            {
                Resources.UnloadAsset(shader);
            }
        }

        foreach (Font font in Fonts)
        {
            if (font != null)
            {
                Resources.UnloadAsset(font);
            }
        }

        UnityEngine.Object[] scriptFonts =
            Resources.FindObjectsOfTypeAll(typeof(Font));

        foreach (UnityEngine.Object font in scriptFonts)
        {
            // Ordinal comparison matches the prefix character by character, regardless of the
            // current culture.
            if (font.name.StartsWith("Lucida Grande", StringComparison.Ordinal))
            {
                Resources.UnloadAsset(font);
            }
        }
    }
}
