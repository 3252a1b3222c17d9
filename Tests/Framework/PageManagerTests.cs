using System;
using System.Reflection;
using Syrobex;
using UnityEngine;
using Xunit;

/// <summary>
/// PageManager drives panels (PrefabBehaviour views) through their cycle: prepared, instantiated and
/// shown under their page; put away when another panel opens; shown again on the way back.
/// </summary>
[Collection("PlayerLoop")]
public class PageManagerTests : IDisposable
{
	static readonly FieldInfo SettingField = typeof(SyrobexScriptableObject<PageDisplayOptionSetting>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
	readonly object savedSetting = SettingField.GetValue(null);

	public void Dispose()
	{
		SettingField.SetValue(null, savedSetting);
		PlayerLoop.Reset();
	}

	[Fact]
	public void PanelsAreShownPutAwayAndShownAgainByThePageManager()
	{
		PlayerLoop.Reset();
		// The page table: one main page and three of its panels (rows as the settings asset holds them).
		var setting = ScriptableObject.CreateInstance<PageDisplayOptionSetting>();
		setting.groups = new[] { new PageDisplayOptionSetting.GroupData { options = new[] {
			new PageDisplayOptionSetting.PageOption { name = "FANCLUB", pageType = PageDisplayOption.PageType.Main, prefabPath = "Prefabs/Page/CommonPageController" },
			new PageDisplayOptionSetting.PageOption { name = "FANCLUB_TOP", pageType = PageDisplayOption.PageType.Sub, prefabPath = "Prefabs/Panel/FanClub/FanClubTopPanelController" },
			new PageDisplayOptionSetting.PageOption { name = "FANCLUB_CERTIFICATE", pageType = PageDisplayOption.PageType.Sub, prefabPath = "Prefabs/Panel/FanClub/FanClubCertificatePanelController" },
			new PageDisplayOptionSetting.PageOption { name = "FC_CHANGE_SKIN", pageType = PageDisplayOption.PageType.Sub, prefabPath = "Prefabs/Panel/FanClub/FCChangeSkinPanelController" },
		} } };
		SettingField.SetValue(null, setting);

		// The Main scene's parts that a panel reaches: the app manager, CRI, the loaders, the scene with its
		// header (its prefab holds the seven menu buttons), the page manager on its canvas.
		var app = new GameObject("AppManager").AddComponent<AppManager>();
		// The file manager that the Main scene's start makes (its InitIE also copies the preset bundles
		// shipped in StreamingAssets, which are not here): the loaders save file revisions through it.
		_ = FileManager.Instance;
		app.gameObject.AddComponent<AppCriAtom>();
		app.gameObject.AddComponent<AccessMonoManager>().Init(app.transform);
		new GameObject("AppSceneManager").AddComponent<AppSceneManager>();
		var sceneObj = new GameObject("MainScene");
		sceneObj.SetActive(false);
		var scene = sceneObj.AddComponent<AppScene>();
		var header = Resources.Load<AppHeaderController>("Prefabs/Header/AppHeaderController");
		var buttons = new ButtonComponent[7];
		for (int i = 0; i < buttons.Length; i++) (buttons[i] = new GameObject("menu" + i).AddComponent<ButtonComponent>()).transform.SetParent(header.transform);
		typeof(AppHeaderController).GetField("buttonArray", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(header, buttons);
		scene.headerCtrl = UnityEngine.Object.Instantiate(header);
		AppSceneManager.Regist(scene);
		var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
		new GameObject("PageManager").AddComponent<PageManager>().Init(null, canvas);

		PageManager.NewOpen("FANCLUB_TOP", false);
		Assert.True(PlayerLoop.RunUntil(() => !PageManager.IsProcess(), 60));
		var page = PageManager.GetCurrentPage<CommonPageController>();
		var top = PageManager.GetCurrentPanel<FanClubTopPanelController>();
		Assert.Same(canvas.transform, page.transform.parent);
		Assert.Same(page.panelParent, top.transform.parent);
		Assert.Equal(PrefabBehaviour.BASE_STATUS.DID_APPER, page.baseStatus);
		Assert.Equal(PrefabBehaviour.BASE_STATUS.DID_APPER, top.baseStatus);
		Assert.True(top.displayed && top.gameObject.activeSelf);

		// Another panel of the same page: the first one disappears and is put away, not destroyed.
		PageManager.Open("FANCLUB_CERTIFICATE", false);
		Assert.True(PlayerLoop.RunUntil(() => !PageManager.IsProcess(), 60));
		var certificate = PageManager.GetCurrentPanel<FanClubCertificatePanelController>();
		Assert.Equal(PrefabBehaviour.BASE_STATUS.DID_APPER, certificate.baseStatus);
		Assert.Equal(PrefabBehaviour.BASE_STATUS.DID_DISAPPEARED, top.baseStatus);
		Assert.False(top.gameObject.activeSelf);
		Assert.Same(page, PageManager.GetCurrentPage<CommonPageController>());
		Assert.Equal("FANCLUB_TOP", certificate.beforePanelName);

		// Back: the same first panel is shown again.
		PageManager.Back(false);
		Assert.True(PlayerLoop.RunUntil(() => !PageManager.IsProcess() && PageManager.GetCurrentPanel<FanClubTopPanelController>() != null, 60));
		Assert.Same(top, PageManager.GetCurrentPanel<FanClubTopPanelController>());
		Assert.Equal(PrefabBehaviour.BASE_STATUS.DID_APPER, top.baseStatus);
		Assert.True(top.gameObject.activeSelf);
		Assert.Equal(PrefabBehaviour.BASE_STATUS.DID_DISAPPEARED, certificate.baseStatus);

		// A back named after a panel not yet opened opens it over the history; a back from it shows the first panel again.
		PageManager.Open("FANCLUB_CERTIFICATE", false);
		Assert.True(PlayerLoop.RunUntil(() => !PageManager.IsProcess(), 60));
		PageManager.Back("FC_CHANGE_SKIN", false);
		Assert.True(PlayerLoop.RunUntil(() => !PageManager.IsProcess() && PageManager.GetCurrentPanel<FCChangeSkinPanelController>() != null, 60));
		PageManager.Back(false);
		Assert.True(PlayerLoop.RunUntil(() => !PageManager.IsProcess() && PageManager.GetCurrentPanel<FanClubTopPanelController>() != null, 60));
		Assert.Same(top, PageManager.GetCurrentPanel<FanClubTopPanelController>());
		Assert.Equal(PrefabBehaviour.BASE_STATUS.DID_APPER, top.baseStatus);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
