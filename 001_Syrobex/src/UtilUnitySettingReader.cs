/*
 * Gives tags, layers and sorting layers as enums, each paired with a dictionary from member to the
 * exact name the project setting uses. The dictionaries are filled once in the static constructor.
 * Their strings differ from the member names where an identifier cannot hold the real name, such
 * as one with a space or a leading digit. Where Unity expects a name, use the mapped string rather
 * than the member name or its integer value, which is only its declaration position.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UtilUnitySettingReader
{
    /// <summary>
    /// Unityのプロジェクト設定できめられている Tags を一単位のデータとして扱えるようにしたenumです。
    /// </summary>
    public enum Tags
    {
        Untagged,
        Respawn,
        Finish,
        EditorOnly,
        MainCamera,
        Player,
        GameController,
        Shadow,
        Bullet,
        LowSpeckItem,
        /// <summary>
        /// Mapped to "3DCamera", since an identifier cannot start with a digit.
        /// </summary>
        N3DCamera,
        PosisionLimitter,
        Room
    }
    /// <summary>
    /// Public and assignable, so callers can replace or edit it after the static constructor runs.
    /// </summary>
    public static Dictionary<Tags, string> TagsDict;

    /// <summary>
    /// Unityのプロジェクト設定できめられているLayers を一単位のデータとして扱えるようにしたenumです。
    /// </summary>
    public enum Layers
    {
        Default,
        TransparentFX,
        /// <summary>
        /// Mapped to "Ignore Raycast"; in this enum every underscore stands for a space in the
        /// setting name.
        /// </summary>
        Ignore_Raycast,
        Water,
        UI,
        OtoGame,
        OtoGame_BG,
        OtoGame_UI,
        OtoGame_Particle,
        OtoGame_CRI,
        OtoGame_Downer,
        Main,
        Main3D,
        Home,
        Front,
        Bg,
        Modal,
        Apartment,
        Mask
    }
    public static Dictionary<Layers, string> LayersDict;

    /// <summary>
    /// Unityのプロジェクト設定できめられているSortingLayers を一単位のデータとして扱えるようにしたenumです。
    /// </summary>
    public enum SortingLayers
    {
        BackGrounds,
        /// <summary>
        /// As with Chara_Layer and UI_Additive, the underscore becomes a space in the mapped name.
        /// </summary>
        Screen_BG,
        BackBuilding,
        Chara_Layer,
        FrontBuilding,
        Default,
        OutingView,
        LineLights,
        Marker,
        UpperAdditive,
        UI,
        UI_Additive
    }
    /// <summary>
    /// Every SortingLayers member gets an entry in the static constructor. GetSortingLayerName
    /// therefore returns an empty string only for a member whose entry was later removed, or after
    /// the dictionary is replaced.
    /// </summary>
    public static Dictionary<SortingLayers, string> SortingLayersDict;

    /// <summary>
    /// 引数で指定したSortingLayers を名称を文字列で返します。
    /// </summary>
    /// <param name="layer">レイヤー</param>
    public static string GetSortingLayerName(SortingLayers layer) { return SortingLayersDict.ContainsKey(layer) ? SortingLayersDict[layer] : string.Empty; }

    /// <summary>
    /// Runs once, before any static field or method of this class is first used. The three
    /// dictionaries are therefore filled before they are read, unless a caller later reassigns
    /// them.
    /// </summary>
    static UtilUnitySettingReader()
    {

        TagsDict = new Dictionary<Tags, string>
        {
            { Tags.Untagged, "Untagged"},
            { Tags.Respawn, "Respawn" },
            { Tags.Finish, "Finish" },
            { Tags.EditorOnly, "EditorOnly" },
            { Tags.MainCamera, "MainCamera" },
            { Tags.Player, "Player" },
            { Tags.GameController, "GameController" },
            { Tags.Shadow, "Shadow" },
            { Tags.Bullet, "Bullet" },
            { Tags.LowSpeckItem, "LowSpeckItem" },
            { Tags.N3DCamera, "3DCamera" },
            { Tags.PosisionLimitter, "PosisionLimitter" },
            { Tags.Room, "Room" }
        };

        LayersDict = new Dictionary<Layers, string>
        {
            {Layers.Default, "Default"},
            {Layers.TransparentFX, "TransparentFX"},
            {Layers.Ignore_Raycast, "Ignore Raycast"},
            {Layers.Water, "Water"},
            {Layers.UI, "UI"},
            {Layers.OtoGame, "OtoGame"},
            {Layers.OtoGame_BG, "OtoGame BG"},
            {Layers.OtoGame_UI, "OtoGame UI"},
            {Layers.OtoGame_Particle, "OtoGame Particle"},
            {Layers.OtoGame_CRI, "OtoGame CRI"},
            {Layers.OtoGame_Downer, "OtoGame Downer"},
            {Layers.Main, "Main"},
            {Layers.Main3D, "Main3D"},
            {Layers.Home, "Home"},
            {Layers.Front, "Front"},
            {Layers.Bg, "Bg"},
            {Layers.Modal, "Modal"},
            {Layers.Apartment, "Apartment"},
            { Layers.Mask, "Mask"}
        };

        SortingLayersDict = new Dictionary<SortingLayers, string>
        {
            {SortingLayers.BackGrounds, "BackGrounds"},
            {SortingLayers.Screen_BG, "Screen BG"},
            {SortingLayers.BackBuilding, "BackBuilding"},
            {SortingLayers.Chara_Layer, "Chara Layer"},
            {SortingLayers.FrontBuilding, "FrontBuilding"},
            {SortingLayers.Default, "Default"},
            {SortingLayers.OutingView, "OutingView"},
            {SortingLayers.LineLights, "LineLights"},
            {SortingLayers.Marker, "Marker"},
            {SortingLayers.UpperAdditive, "UpperAdditive"},
            {SortingLayers.UI, "UI"},
            {SortingLayers.UI_Additive, "UI Additive"}
        };
    }
} 
