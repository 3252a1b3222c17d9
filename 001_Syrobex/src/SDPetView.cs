using System.Collections.Generic;
using UnityEngine;
using static Syrobex.MotionSetting;

/// <summary>
/// A pet that goes with an SD character (SDCharaStructure.petViews). It turns with its character,
/// shows its normal or mirrored sprites, draws inside the order window the character gives it, and
/// plays the pet state of the character's motion. State and fades set during a frame reach the
/// animator and the sprites in UpdatePetStatus, which the structure calls every frame.
/// </summary>
public class SDPetView : MonoBehaviour
{
	[SerializeField]
	private Animator petAnimator = null;
	[SerializeField]
	private Transform rotateTransform = null;
	[SerializeField]
	private List<SpriteRenderer> normalSpriteList = new List<SpriteRenderer>();
	[SerializeField]
	private List<SpriteRenderer> reverceSpriteList = new List<SpriteRenderer>();
	[SerializeField, DisplayName("表示切り替えの秒数")]
	private float fadeDuration = 0.3f;

	private Dictionary<SpriteRenderer, int> baseOrders;
	private PET_STATE petState = PET_STATE.NORMAL;
	private bool isStateChanged = true;
	private float alpha = 1f;
	private float targetAlpha = 1f;

	/// <summary>
	/// Draws each sprite at the middle of the window plus its own order, kept inside the window:
	/// with a window of 100 to 200 a sprite of order 3 draws at 153.
	/// </summary>
	public void InitPetView(int maxOrder, int minOrder, string sortingLayer = "", int layer = -1)
	{
		if (baseOrders == null)
		{
			baseOrders = new Dictionary<SpriteRenderer, int>();
			foreach (SpriteRenderer sp in AllSprites())
			{
				baseOrders[sp] = sp.sortingOrder;
			}
		}
		int middle = minOrder + (maxOrder - minOrder) / 2;
		foreach (SpriteRenderer sp in AllSprites())
		{
			sp.sortingOrder = Mathf.Clamp(middle + baseOrders[sp], minOrder, maxOrder);
			if (!string.IsNullOrEmpty(sortingLayer))
			{
				sp.sortingLayerName = sortingLayer;
			}
		}
		if (layer >= 0)
		{
			gameObject.SetLayer(layer);
		}
	}

	private IEnumerable<SpriteRenderer> AllSprites()
	{
		foreach (SpriteRenderer sp in normalSpriteList)
		{
			if (sp != null) yield return sp;
		}
		foreach (SpriteRenderer sp in reverceSpriteList)
		{
			if (sp != null) yield return sp;
		}
	}

	public void TurnLeft()
	{
		if (rotateTransform != null)
		{
			rotateTransform.localEulerAngles = Vector3.zero;
		}
	}

	public void TurnRight()
	{
		if (rotateTransform != null)
		{
			rotateTransform.localEulerAngles = Vector3.up * 180f;
		}
	}

	public void SetPetReverce(bool isReverce)
	{
		foreach (SpriteRenderer sp in normalSpriteList)
		{
			if (sp != null) sp.enabled = !isReverce;
		}
		foreach (SpriteRenderer sp in reverceSpriteList)
		{
			if (sp != null) sp.enabled = isReverce;
		}
	}

	public void SetPetMotion(PET_STATE state)
	{
		isStateChanged = isStateChanged || state != petState;
		petState = state;
	}

	/// <summary>
	/// Shows or hides the pet; isTween fades it over fadeDuration.
	/// </summary>
	public void SetActivate(bool isActive, bool isTween)
	{
		targetAlpha = isActive ? 1f : 0f;
		if (isActive)
		{
			gameObject.SetActive(true);
		}
		if (!isTween || fadeDuration <= 0f)
		{
			alpha = targetAlpha;
			ApplyAlpha();
			gameObject.SetActive(isActive);
		}
	}

	public void UpdatePetStatus()
	{
		if (isStateChanged && petAnimator != null)
		{
			petAnimator.SetInteger("petState", (int)petState);
			isStateChanged = false;
		}
		if (alpha != targetAlpha)
		{
			alpha = Mathf.MoveTowards(alpha, targetAlpha, Time.deltaTime / fadeDuration);
			ApplyAlpha();
			if (alpha <= 0f)
			{
				gameObject.SetActive(false);
			}
		}
	}

	private void ApplyAlpha()
	{
		foreach (SpriteRenderer sp in AllSprites())
		{
			Color color = sp.color;
			color.a = alpha;
			sp.color = color;
		}
	}
}
