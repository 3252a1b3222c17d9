/*
 * Wraps one PARAM_ATTRIBUTE value, which is NONE unless one is given at construction.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class OtoAttribute
{
	// inspector
	public AppDefine.PARAM_ATTRIBUTE attribute;

	public OtoAttribute ()
	{
		attribute = AppDefine.PARAM_ATTRIBUTE.NONE;
	}

	public OtoAttribute (AppDefine.PARAM_ATTRIBUTE attrib)
	{
		attribute = attrib;
	}
}
