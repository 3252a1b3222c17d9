/*
 * Leveled effect variant that colours all its line sprites at once when the attribute changes.
 */
using UnityEngine;

public class OtoLineEffectDeleater : OtoLeveledParticleDeleater
{
    public SpriteRenderer[] lineItems;

    public override void SetAttribute(AppDefine.PARAM_ATTRIBUTE attribute)
    {
        base.SetAttribute(attribute);

        var set = this.GetAttributeColor(attribute);

        this.SetColor(set);
    }
		
    public override void SetColor(Color color)
    {
        foreach (var item in this.lineItems)
        {
            // The whole colour, alpha included, replaces each item's colour.
            item.color = color;
        }
    }
}
