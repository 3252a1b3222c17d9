/*
 * Runs the tutorial as a state machine. _onAwake registers the state names and three bool
 * parameters as hashes, Update drives the base machine each frame, and each state's action from
 * _stateActionsDefinition is called with the new and previous state. Dialog actions set the speech
 * text only on entry. The two playing states queue a practice clip after the current audio and,
 * once it has ended, raise the flags that move the flow on. Every transition clears flags that
 * were not raised in the current frame and keeps the background music looping.
 */
using System;
using UnityEngine;

public class OtoTutorialController : OtoStateMachine
{
	public GameObject TutorAvatar;
	public TextMesh FukidashiLabel;

	public OtoPolyAudioSource Audio;
	public AudioClip BgmClip;
	public AudioClip BgmClipTapMarker;
	public AudioClip BgmClipLongMarker;
	[NonSerialized] public double TapMarkerBgmEndsAt;
	[NonSerialized] public double LongMarkerBgmEndsAt;

	/// <summary>
	/// Handles returned by _addParam, read and written through the bool properties below.
	/// </summary>
	protected int _paramGoNext;
	protected int _paramYubifuBgmEnded;
	protected int _paramJudgedAsCool;

	/// <summary>
	/// Frame numbers at which each flag was raised; a flag raised in the current frame survives the
	/// clearing in _onStateTransition.
	/// </summary>
	protected int _goNextReceivedAt;
	protected int _yubifuBgmEndedAt;
	protected int _judgedAsCoolAt;

	public int StateInitial { get; protected set; }
	public int StatePlayingTapMarker { get; protected set; }
	public int StatePlayingLongMarker { get; protected set; }
	public int StateFin { get; protected set; }

	protected bool _goNext { get { return _getBool(_paramGoNext); } set { _setBool(_paramGoNext, value); } }
	protected bool _yubifuBgmEnded { get { return _getBool(_paramYubifuBgmEnded); } set { _setBool(_paramYubifuBgmEnded, value); } }
	protected bool _judgedAsCool { get { return _getBool(_paramJudgedAsCool); } set { _setBool(_paramJudgedAsCool, value); } }

	/// <summary>
	/// Reads as null when no label is assigned, and writes are dropped in that case.
	/// </summary>
	protected string _serif { get { return FukidashiLabel != null ? FukidashiLabel.text : null; } set { if (FukidashiLabel != null) { FukidashiLabel.text = value; } } }



	/// <summary>
	/// The frame stamp keeps the flag from being cleared by a transition in the same frame.
	/// </summary>
	public void GoNext()
	{
		this._goNext = true;
		this._goNextReceivedAt = Time.frameCount;
	}

	public void Pause ()
	{
		Audio.Pause();
	}

	public void Resume ()
	{
		Audio.Resume();
	}

	/// <summary>
	/// StateInitial and StateFin are compared in _onStateTransition, so these names must match the
	/// machine's state names exactly.
	/// </summary>
	protected override void _onAwake()
	{
		StateInitial = _hash("Base.Initial");
		StatePlayingTapMarker = _hash("Base.Playing Tap Marker");
		StatePlayingLongMarker = _hash("Base.Playing Long Marker");
		StateFin = _hash("Base.Fin");

		_paramGoNext = _addParam("GoNext");
		_paramYubifuBgmEnded = _addParam("YubifuBgmEnded");
		_paramJudgedAsCool = _addParam("JudgedAsCool");
	}

	public void Update()
	{
		UpdateState();
	}

	/// <summary>
	/// Disabling the component stops the audio and hides the avatar through Disable, which Base.Fin
	/// also calls.
	/// </summary>
	protected override void _onDisable()
	{
		Disable();
	}

	public void Disable()
	{
		if (Audio)
		{
			Audio.Stop();
		}
		if (TutorAvatar)
		{
			TutorAvatar.SetActive(false);
		}
	}

	protected override void _onStateTransition(int state, int prevState)
	{
		// Each flag is dropped unless it was raised this frame, so an old flag cannot cause a
		// second transition.
		if (this._goNextReceivedAt != Time.frameCount)
		{
			this._goNext = false;
		}
		if (this._yubifuBgmEndedAt != Time.frameCount)
		{
			this._yubifuBgmEnded = false;
		}
		if (this._judgedAsCoolAt != Time.frameCount)
		{
			this._judgedAsCool = false;
		}

		// Music upkeep is skipped in Initial, which starts playback itself, and in Fin, which
		// stops it.
		if (state != StateInitial && state != StateFin)
		{
			var now = Audio.Now;

			// 再生中のクリップが終わりそうなら、ループするようにクリップをキューに入れておく
			var clipEndTime = Audio.ClipEndTime;
			var remained = clipEndTime - now;
			// When the playing clip has less than 0.5 of Audio.Now's units left, another BgmClip
			// is queued after its end, offset by InSeconds(1) and lasting its sample count as
			// converted by InSeconds.
			if (Audio.IsPlaying(now) && remained < 0.5)
			{
				var nextStart = clipEndTime + Audio.InSeconds((long)1);
				var nextEnds = nextStart + Audio.InSeconds((long)BgmClip.samples);
				Audio.PlayClipDuring(nextStart, nextEnds, BgmClip, 0d);
			}
		}

		base._onStateTransition(state, prevState);
	}

	/// <summary>
	/// Keys are state names. Each action gets the current and previous state, and the dialog
	/// actions return when these are equal, so their text is set only on entry.
	/// </summary>
	protected override System.Collections.Generic.Dictionary<string, System.Action<int, int>> _stateActionsDefinition()
	{
		return new System.Collections.Generic.Dictionary<string, System.Action<int, int>>()
		{
			{ "Base.Initial", (int state, int prevState) =>
				{
					// Clears every flag, frame stamp and stored end time before starting the audio
					// and the background clip, so a replay starts from the same values.
					TutorAvatar.SetActive(false);
					this._goNext = false;
					this._goNextReceivedAt = 0;
					this._yubifuBgmEnded = false;
					this._yubifuBgmEndedAt = 0;
					this._judgedAsCool = false;
					this._judgedAsCoolAt = 0;

					TapMarkerBgmEndsAt = 0;
					LongMarkerBgmEndsAt = 0;

					Audio.Play();
					Audio.PlayClip(BgmClip);
				}
			},

			{ "Dialog Intro.0", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "今からプレイ方法を指南するにゃ！";
					TutorAvatar.SetActive(true);
				}
			},
			{ "Dialog Intro.1", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "このマーカーが中心にきたときに";
				}
			},
			{ "Dialog Intro.2", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "タップボタンを押すにゃ♪";
				}
			},
			{ "Dialog Intro.3", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "じゃあやってみるにゃ";
				}
			},

			{ "Base.Playing Tap Marker", (int state, int prevState) =>
				{
					// On entry the tap clip is queued after whatever audio is already queued
					// (ClipEndTime), and its end is stored. On later calls in this state, once
					// Audio.Now passes that end, both flags are raised and stamped with the
					// current frame.
					if (state != prevState)
					{
						TutorAvatar.SetActive(false);

						var clip = BgmClipTapMarker;
						var now = Audio.ClipEndTime;
						var next = now + Audio.InSeconds((long)1);
						var end = next + Audio.InSeconds((long)clip.samples);
						Audio.PlayClipDuring(next, end, clip, 0d);
						TapMarkerBgmEndsAt = end;
					}
					else if (TapMarkerBgmEndsAt < Audio.Now)
					{
						// 疑似的にクールの指示が出たことにして、次へ進む
						this._yubifuBgmEnded = true;
						this._yubifuBgmEndedAt = Time.frameCount;
						_judgedAsCool = true;
						_judgedAsCoolAt = Time.frameCount;
					}
				}
			},

			{ "Dialog Tapped Cool.0", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "いい感じにゃ♪";
					TutorAvatar.SetActive(true);
				}
			},
			{ "Dialog Tapped Cool.1", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "次は、長押しの説明するにゃ！";
				}
			},
			{ "Dialog Tapped Cool.2", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "この長いマーカーの始まりにタップボタンを長押し";
				}
			},
			{ "Dialog Tapped Cool.3", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "マーカーの終わりで指を離すにゃ！";
				}
			},
			{ "Dialog Tapped Cool.4", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "じゃあやってみるにゃ";
				}
			},

			{ "Dialog Tapped Bad.0", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "もう一回にゃ！";
					TutorAvatar.SetActive(true);
				}
			},

			{ "Base.Playing Long Marker", (int state, int prevState) =>
				{
					// Same scheduling as the tap state, using the long-marker clip and
					// LongMarkerBgmEndsAt.
					if (state != prevState)
					{
						TutorAvatar.SetActive(false);

						var clip = BgmClipLongMarker;
						var now = Audio.ClipEndTime;
						var next = now + Audio.InSeconds((long)1);
						var end = next + Audio.InSeconds((long)clip.samples);
						Audio.PlayClipDuring(next, end, clip, 0d);
						LongMarkerBgmEndsAt = end;
					}
					else if (LongMarkerBgmEndsAt < Audio.Now)
					{
						// 疑似的にクールの指示が出たことにして、次へ進む
						this._yubifuBgmEnded = true;
						this._yubifuBgmEndedAt = Time.frameCount;
						_judgedAsCool = true;
						_judgedAsCoolAt = Time.frameCount;
					}
				}
			},

			{ "Dialog Hold Cool.0", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "なかなかやりおるにゃ♪";
					TutorAvatar.SetActive(true);
				}
			},
			{ "Dialog Hold Cool.1", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "次はいよいよ本番いくにゃ！";
				}
			},

			{ "Dialog Hold Bad.0", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					this._serif = "もう一回にゃ！";
					TutorAvatar.SetActive(true);
				}
			},

			{ "Base.Fading Out", (int state, int prevState) =>
				{
					// Does nothing beyond returning on repeat calls.
					if (state == prevState)
					{
						return;
					}
				}
			},

			{ "Base.Fin", (int state, int prevState) =>
				{
					if (state == prevState)
					{
						return;
					}
					// Stops the audio and hides the avatar when the tutorial ends.
					Disable();
				}
			},
		};
	}
}
