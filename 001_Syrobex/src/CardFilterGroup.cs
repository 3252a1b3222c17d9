/*
 * Tags a filter group with a card-filter category chosen in the inspector. The category is exposed
 * both as the enum and as an int for the base class.
 */
using UnityEngine;

public class CardFilterGroup : FilterGroup
{
    public enum Element { None, Gallery, Event, Attribute, Rarity, Group, Chara, Attraction }

    [SerializeField] Element element;
    public Element GroupElement { get { return element; } }
    public override int groupElement { get { return (int)element; } }

}
