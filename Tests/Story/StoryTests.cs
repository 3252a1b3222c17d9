using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Story job: the ADV viewer downloads a scenario written here, plays it command by command (a BGM
/// command, a character's line, a narration line) and calls back at its end.
/// </summary>
[Collection("PlayerLoop")]
public class StoryTests
{
	const string SCENARIO =
		"scene_id,sequence_no,command_name,parameter,chara_actor_name,chara_actor_id,face_type,message,text_color,balloon_type,position_type\n" +
		"9001,1,bgm,\"{\"\"bgm_id\"\":3}\",,,,,,,\n" +
		"9001,2,,,ユリ,3,1,\"こんにちは、寮へようこそ。\",#282828FF,1,2\n" +
		"9001,3,,,,,,おわり。,#282828FF,1,\n";

	[Fact]
	public void ViewerPlaysAScenarioLineByLineAndCallsBackAtItsEnd()
	{
		PlayerLoop.Reset();
		CriAtomSource.Started.Clear();
		var app = AudioTests.CreateAudio();
		app.threadMgr = new GameObject("ThreadMonoManager").AddComponent<ThreadMonoManager>();
		Cache.kvsOption.isAdventurePlayVoice = true;
		var server = new Server.ApiServer(Directory.CreateTempSubdirectory().FullName);
		server.Start();
		try
		{
			Environment.SetEnvironmentVariable("SYROBEX_SERVER_URL", server.BaseUrl);
			APP_CONFIG.Init();
			void Serve(string path, byte[] bytes)
			{
				var file = Path.Combine(server.FileRoot, FileManager.HashFilename(path, false, false));
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllBytes(file, bytes);
			}
			Serve("scenario/scenario_9001.txt", UtilSecurity.EncryptionBytes(Encoding.UTF8.GetBytes(SCENARIO)));
			Serve("cri/acb/bgm/adv_bgm_0003.acb", new byte[] { 0 });
			Serve("cri/acb/bgm/adv_bgm_0101.acb", new byte[] { 0 });
			new GameObject("AccessMonoManager").AddComponent<AccessMonoManager>().Init(null);

			var viewer = ADVManager.CreateADVView();
			// What the viewer prefab links: its menu to itself, each typewriter to the text it types into.
			viewer.advMenuButton.adventureViewr = viewer;
			var ui = viewer.adventureUi;
			ui.messageView.typeWriterNormal.gameObject.AddComponent<Text>();
			ui.messageView.typeWriterLoud.gameObject.AddComponent<Text>();
			// Yuri's picture, given to the viewer as the home screen gives its character (it needs its "main" image).
			var prefab = Resources.Load<CharaImageView>("Prefabs/Characters/Actor/chara_yuri_0001");
			new GameObject("main").AddComponent<Image>().transform.SetParent(prefab.transform);
			var chara = UnityEngine.Object.Instantiate(prefab);
			bool downloaded = false;
			AdventureViewer ended = null;
			viewer.SkipTitle = true;
			viewer.Init();
			viewer.Play(9001, 3, chara, () => downloaded = true, v => ended = v, null, null);

			// The files come over HTTP from the server stand-in, so the frames wait on it.
			Assert.True(PlayerLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return downloaded; }, 3000));
			Assert.True(ADVManager.isPlaying);
			// The first step runs the BGM command, then waits for a tap (the viewer is idle, nothing typing).
			bool Idle() => viewer.advInfoMgr.sequenceState == DEFINE_ADVENTURE.STATE.PROCES_AFTER && !viewer.isProcess && !ui.isTypeWrite;
			Assert.True(PlayerLoop.RunUntil(Idle, 60));
			Assert.Contains(CriAtomSource.Started, p => (p.cueSheet, p.cueName) == ("adv_bgm_0003", "adv_bgm_0003"));

			// A tap: Yuri's line is typed into the message window, and Yuri is shown at position 2.
			viewer.TapScreen(false);
			Assert.True(PlayerLoop.RunUntil(Idle, 300));
			Assert.Equal("こんにちは、寮へようこそ。", ui.messageView.typeWriterNormal.mText.text);
			Assert.Equal("ユリ", ui.messageView.lblName.text);
			var yuri = ui.GetPositionActor(2);
			Assert.Equal(3, yuri.charaId);
			Assert.True(yuri.isLoaded);

			// Another tap: the narration line, with no speaker's name.
			viewer.TapScreen(false);
			Assert.True(PlayerLoop.RunUntil(Idle, 300));
			Assert.Equal("おわり。", ui.messageView.typeWriterNormal.mText.text);
			Assert.False(ui.messageView.objNamePlate.activeSelf);
			Assert.Same(yuri, ui.GetPositionActor(2));

			// Past the last line, a tap finishes the scenario and the next one ends it: the viewer calls back.
			viewer.TapScreen(false);
			Assert.True(PlayerLoop.RunUntil(() => viewer.isFinish && !viewer.isProcess, 60));
			Assert.Null(ended);
			viewer.TapScreen(false);
			Assert.True(PlayerLoop.RunUntil(() => ended == viewer, 60));

			viewer.EndAdventureView();
			PlayerLoop.RunFrame();
			Assert.False(ADVManager.isPlaying);
		}
		finally
		{
			server.Stop();
		}
	}
}
