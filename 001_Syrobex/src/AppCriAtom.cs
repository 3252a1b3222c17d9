/*
 * Keeps track of which ACB cue sheets are loaded for each bind group, and loads and unloads them
 * through the CRI Atom API. AddAcbFile records the file name under a group and loads its cue sheet
 * from the temp folder. RemoveAcbFile unloads a cue sheet only when no group still lists that
 * file, so groups can share one sheet. Initialize(acfPath) registers the ACF. ResetBind empties
 * every group and then unregisters the ACF.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class AppCriAtom : ContentsBehaviour<AppCriAtom>
{
    public enum BIND_TYPE
    {
        NONE,
        ADVENTURE,
        BGM,
        MAIN_SCENE,
        TEMP,
    }
    public CriAtom criAtom;

    /// <summary>
    /// Maps each bind group to the ACB file names exactly as they were passed in, folder included;
    /// the same names must be used again to remove them.
    /// </summary>
    IDictionary<BIND_TYPE, List<string>> bindList = new Dictionary<BIND_TYPE, List<string>>();

    public void Initialize()
    {
    }

    /// <summary>
    /// Registers the ACF at acfPath; one already set must be removed first (RemoveAcfFile).
    /// </summary>
    public void Initialize(string acfPath)
    {
        CriAtomEx.RegisterAcf(null, acfPath);
    }

    public void RemoveAcfFile()
    {
        CriAtomEx.UnregisterAcf();
    }

    public void AddAcbFile(string[] fileNames, BIND_TYPE bindType = BIND_TYPE.TEMP)
    {
        foreach (var fileName in fileNames)
        {
            AddAcbFile(fileName, bindType);
        }
    }

    public void AddAcbFile(string fileName, BIND_TYPE bindType = BIND_TYPE.TEMP)
    {
        // NONE means the file is neither tracked nor loaded.
        if (bindType.Equals(BIND_TYPE.NONE))
        {
            return;
        }

        if (!bindList.ContainsKey(bindType))
        {
            bindList.Add(bindType, new List<string>());
        }

        // A file already listed in this group is ignored, so repeated calls load it only once per
        // group.
        if (bindList[bindType].Contains(fileName))
        {
            return;
        }
        // The name is recorded before the file check below, so a file missing from disk still
        // counts as bound and a later call with the same name does nothing.
        bindList[bindType].Add(fileName);

        // The cue sheet name is the bare file name, so "Sound/BGM/title.acb" gives "title".
        string cueSheetName = GetCueSheetName(fileName);

        // Downloaded files are looked up in the temp folder under the hashed form of the given
        // name.
        string saveFilePath = Path.Combine(DEFINE_FILE.TEMP_PATH, FileManager.HashFilename(fileName, false));
        if (File.Exists(saveFilePath))
        {
            CriAtom.AddCueSheet(cueSheetName, saveFilePath, string.Empty, null);
        }
        else
        {
            AppDebug.LogWarning("not exists:" + saveFilePath);
        }
    }

    string GetCueSheetName(string fileName)
    {
        return Path.GetFileNameWithoutExtension(fileName);
    }

    public void RemoveAcbFile(BIND_TYPE bindType = BIND_TYPE.TEMP)
    {
        if (!bindList.ContainsKey(bindType))
        {
            return;
        }

        // The list is copied first because each RemoveAcbFile(string) call removes from the list
        // being walked.
        string[] fileNameList = bindList[bindType].ToArray();
        foreach (string fileName in fileNameList)
        {
            RemoveAcbFile(fileName, bindType);
        }
    }

    public void RemoveAcbFile(string fileName, BIND_TYPE bindType = BIND_TYPE.TEMP)
    {
        if (!bindList.ContainsKey(bindType))
        {
            return;
        }

        if (!bindList[bindType].Contains(fileName))
        {
            return;
        }
        bindList[bindType].Remove(fileName);

        // If any other group still lists the file, the cue sheet stays loaded.
        foreach (var value in bindList.Values)
        {
            if (value.Contains(fileName))
            {
                return;
            }
        }
        CriAtom.RemoveCueSheet(GetCueSheetName(fileName));
    }

    public void ResetBind()
    {
        // Only the lists are emptied; their group keys stay in the dictionary.
        foreach (var value in bindList)
        {
            RemoveAcbFile(value.Key);
        }
        CriAtomEx.UnregisterAcf();
    }
}
