/*
 * Leveled effect variant that recolours its sprite renderers by attribute, one renderer per frame,
 * keeping each renderer's alpha.
 */
using UnityEngine;

public class OtoLeveledTapLaserDeleater : OtoLeveledParticleDeleater
{
    public SpriteRenderer[] spRenderers;

    public string triggerName = "Beat";
    public string integerName = "BeatLevel";

    public int baseDepth = -10;

	bool changeAttribute;
	
	AppDefine.PARAM_ATTRIBUTE nowAttribute;

	Color nowColor;
	int nowChangeColorIndex;
	
	public override void SetAttribute(AppDefine.PARAM_ATTRIBUTE attribute)
	{
		// A call with the attribute already held returns without restarting the recolour.
		if(nowAttribute == attribute)
			return;

		changeAttribute = true;

		nowAttribute = attribute;
		
		nowChangeColorIndex = 0;

        nowColor = GetAttributeColor(attribute);
    }

	public override void SetColor(Color color)
	{
        foreach (var spRenderer in this.spRenderers)
        {
            color.a = spRenderer.color.a;
            spRenderer.color = color;
            // Sorting order rises with the level: baseDepth -10 and animatorIndex 3 give -7.
            spRenderer.sortingOrder = this.baseDepth + this.animatorIndex;
        }
	}

	protected override void Update ()
	{
		base.Update ();

		if(changeAttribute)
		{
			// One renderer is recoloured per frame. With three renderers, frames one to three
			// recolour them and frame four clears the flag.
			if(spRenderers.Length > nowChangeColorIndex)
			{
				nowColor.a = spRenderers[nowChangeColorIndex].color.a;
				spRenderers[nowChangeColorIndex].color = nowColor;
			}
			else
			{
				changeAttribute = false;
			}
			
			nowChangeColorIndex++;
		}
	}
}
