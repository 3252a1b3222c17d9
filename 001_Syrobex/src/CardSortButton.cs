/*
 * A sort button that carries a card sort id, exposed both as the enum and as an int for the base
 * class.
 */
using UnityEngine;

public class CardSortButton : SortButton
{
    [SerializeField] AppDefine.CARD_SORT id;
    public AppDefine.CARD_SORT cardSortId{ get { return id; } }
    public override int sortId { get { return (int)id; } }
}
