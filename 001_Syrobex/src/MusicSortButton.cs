/*
 * Sort button whose sortId is the serialized MUSIC_SORT value cast to int.
 */
using UnityEngine;

public class MusicSortButton : SortButton
{
    [SerializeField]
    AppDefine.MUSIC_SORT id;

    public override int sortId{ get{ return (int)id; } }
}
