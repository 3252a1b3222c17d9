using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Audio job: AppManager.InitAudio sets the sources' volumes from the options, and a BGM, a sound effect
/// and a voice asked for by name reach the CRI stand-in with the cue sheet and cue the game computes.
/// </summary>
[Collection("PlayerLoop")]
public class AudioTests
{
	[Fact]
	public void BgmSeAndVoiceReachCriWithTheirSheetsAndCuesAndStop()
	{
		PlayerLoop.Reset();
		CriAtomSource.Started.Clear();
		// A cue sheet that an earlier run in this process registered (the process's CRI library lives on).
		CriAtom.RemoveCueSheet("se_002");

		var app = CreateAudio();
		var audio = app.appAudioMgr;
		var bgm = (AppCriAtomSourse)audio.GetSource(AppAudioManager.AUDIO_TYPE.BGM);
		var se = (AppCriAtomSourse)audio.GetSource(AppAudioManager.AUDIO_TYPE.SE);
		var voice = (AppCriAtomSourse)audio.GetSource(AppAudioManager.AUDIO_TYPE.VOICE);

		Cache.kvsOption.bgmVolume = 0.5f;
		Cache.kvsOption.seVolume = 0.8f;
		Cache.kvsOption.voiceVolume = 0.6f;
		app.InitAudio();

		// The BGM's cue sheet was downloaded (hashed name in the temp folder), so it is registered.
		string acb = Path.Combine(DEFINE_FILE.TEMP_PATH, FileManager.HashFilename("cri/acb/bgm/bgm_0007.acb", false));
		Directory.CreateDirectory(Path.GetDirectoryName(acb));
		File.WriteAllBytes(acb, new byte[] { 0 });
		var chara = new TreeData(new System.Collections.Generic.Dictionary<string, object> { { "chara_id", 3 }, { "prefix", "yuri" } });
		CriAtomSource.CueLengths["yuri_voice_031/yuri_312345"] = 0.5f;
		bool voiceEnded = false;

		AppAudioManager.Instance.PlayBgm(7);
		AppAudioManager.PlaySE(2004);
		AppAudioManager.PlayVoice(new MstCharaData(chara), 312345, () => voiceEnded = true);

		Assert.Equal(
			new[] { ("bgm_0007", "bgm_0007", 0.5f), ("se_002", "se_2004", 0.8f), ("yuri_voice_031", "yuri_312345", 0.6f) },
			CriAtomSource.Started.Select(p => (p.cueSheet, p.cueName, p.volume)));
		Assert.Equal(acb, CriAtom.GetCueSheet("bgm_0007").acbFile);
		Assert.Null(CriAtom.GetCueSheet("se_002"));
		Assert.Equal(7, AppAudioManager.Instance.playedBgmId);

		// The sound effect has no length and ends on the next frame; the voice ends after 0.5 s and calls back.
		PlayerLoop.RunFrame();
		Assert.False(se.isPlaying);
		Assert.True(voice.isPlaying);
		Assert.True(PlayerLoop.RunUntil(() => voiceEnded, 60));
		Assert.True(bgm.isPlaying);

		// The BGM fades to half its volume, then stops.
		AppAudioManager.Instance.FadeOutBgm(0.25f, 0.25f);
		PlayerLoop.RunFrames(20);
		Assert.Equal(0.25f, bgm.volume);
		AppAudioManager.Instance.StopBgm();
		Assert.False(bgm.isPlaying);
		Assert.Equal(0, AppAudioManager.Instance.playedBgmId);
		Assert.Equal(CriAtomSource.Status.Stop, bgm.source.status);
	}

	[Fact]
	public void CueSheetSharedByTwoGroupsStaysUntilBothRelease()
	{
		CriAtom.RemoveCueSheet("se_shared");
		var atom = CreateAudio().appCriAtom;
		string file = "cri/acb/se/se_shared.acb";
		string acb = Path.Combine(DEFINE_FILE.TEMP_PATH, FileManager.HashFilename(file, false));
		Directory.CreateDirectory(Path.GetDirectoryName(acb));
		File.WriteAllBytes(acb, new byte[] { 0 });

		atom.AddAcbFile(file, AppCriAtom.BIND_TYPE.ADVENTURE);
		atom.AddAcbFile(file, AppCriAtom.BIND_TYPE.TEMP);
		atom.RemoveAcbFile(AppCriAtom.BIND_TYPE.TEMP);
		Assert.NotNull(CriAtom.GetCueSheet("se_shared"));
		atom.RemoveAcbFile(AppCriAtom.BIND_TYPE.ADVENTURE);
		Assert.Null(CriAtom.GetCueSheet("se_shared"));
	}

	/// <summary>A pause while the lead-in has counted past 0 but not to the clip start keeps the count and the clip position.</summary>
	[Fact]
	public void PauseBeforeTheClipStartKeepsTheCountdown()
	{
		PlayerLoop.Reset();
		CreateAudio();
		var bgm = OtoCriAudoSource.CreateCriAudioSource("bgm_0007", "bgm_0007", 1f);
		var atom = bgm.GetComponentInChildren<CriAtomSource>();
		bgm.PlayDuring(1.5, 60, 2.0);   // counts from 500 ms up to the clip start at 2000 ms
		bgm.Pause();
		Assert.Equal((500L, 2000L), (bgm.nowPlayingTime, bgm.criClipPos));
		Assert.Equal(0.5, bgm.Resume(), 6);
		PlayerLoop.RunFrame();
		Assert.Equal(0, atom.time);   // still held until the count reaches the clip start
	}

	/// <summary>A stopped source no longer counts as playing, on the next frame either.</summary>
	[Fact]
	public void StopEndsThePlaying()
	{
		PlayerLoop.Reset();
		CreateAudio();
		var bgm = OtoCriAudoSource.CreateCriAudioSource("bgm_0007", "bgm_0007", 1f);
		bgm.PlayDuring(0, 60, 0);
		Assert.True(bgm.IsPlaying(0));
		bgm.Stop();
		bgm.UpdateStatus();
		Assert.False(bgm.IsPlaying(0));
	}

	/// <summary>The Main scene's audio objects: four CRI sources under AppAudioManager, AppCriAtom beside it.</summary>
	internal static AppManager CreateAudio()
	{
		var audioObj = new GameObject("AppAudioManager");
		audioObj.SetActive(false);
		var audio = audioObj.AddComponent<AppAudioManager>();
		foreach (var (field, folder, loop) in new[] { ("sourceBgm", "cri/acb/bgm", true), ("sourceSe", "cri/acb/se", false), ("sourceLoopSe", "cri/acb/se", true), ("sourceVoice", "cri/acb/voice", false) })
		{
			var go = new GameObject(field);
			go.transform.SetParent(audioObj.transform);
			var source = go.AddComponent<AppCriAtomSourse>();
			source.source = go.AddComponent<CriAtomSource>();
			source.source.loop = loop;
			Set(source, "criFileFolder", folder);
			Set(audio, field, source);
		}
		audioObj.SetActive(true);
		var app = new GameObject("AppManager").AddComponent<AppManager>();
		app.appAudioMgr = audio;
		app.appCriAtom = new GameObject("AppCriAtom").AddComponent<AppCriAtom>();
		return app;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
