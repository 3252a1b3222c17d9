/*
 * Plays hit feedback on a note marker, using particle groups and a short scale punch on the main
 * image. EmitTapEffect filters by judgement and double tap, then maps the note type to an effect
 * method; the low and high line variants of each note type share a branch. Tap, attack and item
 * hits all play the attack particles and the scale punch, and item hits add the item particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RungameMarkerTapEffect : MonoBehaviour
{
	[SerializeField]
	private List<ParticleSystem> attackGroupParticles;

	[SerializeField]
	private List<ParticleSystem> getItemGroupParticles;

	[SerializeField]
	private CanvasGroup mainImageGroup;

	/// <summary>
	/// Order matters: no judgement (OUT_OF_RANGE) shows nothing, BAD or MISS take the miss path before the double-tap
	/// check, and only then does objType pick the effect.
	/// </summary>
	public void EmitTapEffect(int objType, OtoJudge.QUALITY judge, bool isDoubleTap, bool isRelease)
	{
		if (judge == OtoJudge.QUALITY.OUT_OF_RANGE)
		{
			return;
		}
		bool isMissed = judge == OtoJudge.QUALITY.BAD || judge == OtoJudge.QUALITY.MISS;
		if (isMissed)
		{
			this.OnMiss();
			return;
		}
		if (isDoubleTap)
		{
			this.OnDoubleTapNote();
			return;
		}
		// objType arrives as an int and is cast to OBJ_TYPE. Values without a case fall to default
		// and are only logged, with no effect played.
		switch ((RungameObjectManager.OBJ_TYPE)objType)
		{
		case RungameObjectManager.OBJ_TYPE.LOW_LINE_ATK_NOTE:
		case RungameObjectManager.OBJ_TYPE.HIGH_LINE_ATK_NOTE:
			this.OnAttackNote();
			break;
		case RungameObjectManager.OBJ_TYPE.LOW_LINE_ITEM_NOTE:
		case RungameObjectManager.OBJ_TYPE.HIGH_LINE_ITEM_NOTE:
			this.OnItemNote();
			break;
		case RungameObjectManager.OBJ_TYPE.LOW_LINE_TAP_NOTE:
		case RungameObjectManager.OBJ_TYPE.HIGH_LINE_TAP_NOTE:
			this.OnNormalNote();
			break;
		case RungameObjectManager.OBJ_TYPE.LOW_LINE_LONG_NOTE:
		case RungameObjectManager.OBJ_TYPE.HIGH_LINE_LONG_NOTE:
			// The same long-note types lead to a start or an end handler depending on isRelease.
			if (!isRelease)
			{
				this.OnLongNoteStart();
			}
			else
			{
				this.OnLongNoteEnd();
			}
			break;
		default:
			AppDebug.LogError("Invalid Object Type Error.", "Develop");
			break;
		}
	}

	/// <summary>
	/// At game end the attack particles play once more, and alpha 0 hides the whole main image
	/// group.
	/// </summary>
	public void OnEndGame()
	{
		this.attackGroupParticles.ForEach(delegate(ParticleSystem particle)
		{
			particle.Play();
		});
		this.mainImageGroup.alpha = 0f;
	}

	private void OnAttackNote()
	{
		this.attackGroupParticles.ForEach(delegate(ParticleSystem particle)
		{
			particle.Play();
		});
		this.HitMotionAtImage();
	}

	private void OnItemNote()
	{
		this.attackGroupParticles.ForEach(delegate(ParticleSystem particle)
		{
			particle.Play();
		});
		this.getItemGroupParticles.ForEach(delegate(ParticleSystem particle)
		{
			particle.Play();
		});
		this.HitMotionAtImage();
	}

	private void OnNormalNote()
	{
		this.attackGroupParticles.ForEach(delegate(ParticleSystem particle)
		{
			particle.Play();
		});
		this.HitMotionAtImage();
	}

	private void OnLongNoteStart()
	{
	}

	private void OnLongNoteEnd()
	{
	}

	private void OnDoubleTapNote()
	{
	}

	private void OnMiss()
	{
	}

	private void HitMotionAtImage()
	{
		// The image snaps to 0.8 scale and iTween grows it back to 1 over 0.5 seconds. Each hit
		// resets the scale to 0.8 first, so the punch restarts even mid-motion.
		this.mainImageGroup.transform.localScale = Vector3.one * 0.8f;
		iTween.ScaleTo(this.mainImageGroup.gameObject, iTween.Hash(new object[]
		{
			"x",
			1f,
			"y",
			1f,
			"z",
			1f,
			"time",
			0.5f
		}));
	}
}
