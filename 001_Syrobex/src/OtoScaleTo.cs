/*
 * Eases a transform's uniform scale factor toward ScaleTo each frame, at scaleSpeed units per
 * second, relative to baseScale. The current factor is read back as localScale.x divided by
 * baseScale.x. That lets Awake and SetScaleTo pick up any outside change before Update steps from
 * it.
 */
using UnityEngine;

public class OtoScaleTo : OtoBehavior
{
	public	Transform	myTransform;
	public	float		ScaleTo;
	private	float		nowScale;
	public	Vector3		baseScale;
	public	float		scaleSpeed = 1.0f;

	public	bool		setScaleOnAwake = true;

	protected override void Awake()
	{
		base.Awake();
		if( setScaleOnAwake )
		{
			baseScale = myTransform.localScale;
		}
		nowScale = GetScale();
	}

	public void SetScaleTo( float scale )
	{
		ScaleTo = scale;
		nowScale = GetScale();
	}

	void Update()
	{
		if ( nowScale < ScaleTo )
		{
			nowScale += Time.deltaTime * scaleSpeed;
			if ( nowScale >= ScaleTo ) nowScale = ScaleTo;
			SetScale( nowScale );
		}
		else if ( nowScale > ScaleTo )
		{
			nowScale -= Time.deltaTime * scaleSpeed;
			if ( nowScale <= ScaleTo ) nowScale = ScaleTo;
			SetScale( nowScale );
		}
	}

	float GetScale()
	{
		if ( myTransform != null )
		{
			// Guards the division; a zero base x reads as factor 0, so Update then grows the scale
			// from 0.
			if( baseScale.x == 0.0f ) return 0.0f;
			return myTransform.localScale.x / baseScale.x;
		}
		return 0.0f;
	}

	void SetScale( float scale )
	{
		if( myTransform != null )
		{
			Vector3		newScale = baseScale * scale;
			myTransform.localScale = newScale;
		}
	}
}
