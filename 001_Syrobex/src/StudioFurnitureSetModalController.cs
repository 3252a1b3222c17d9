/*
 * Lists the user's studio furniture sets fetched from the server, and lets the user rename, apply,
 * save over or clear each set, with each set's icon kept as a PNG file on disk named by set
 * number. Opening requests the list, fills furnitureSetList and then continues the base prep; the
 * appear step sorts the list and feeds the scroll view, whose rows call back into the select
 * handlers. Those handlers open a confirm modal, send a server request and, on success, show a
 * message whose close button reopens this modal. Each reopen is a fresh instance, so scroll
 * position is kept in a static field. Saving first captures a screenshot into slot 0's file, then
 * copies it to the chosen set's file once the server accepts the save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class StudioFurnitureSetModalController : ModalController
{
	/// <summary>
	/// One wrapper is shared by every API request this modal makes.
	/// </summary>
	private ApiAccessRapper rapper = new ApiAccessRapper();
	[SerializeField]
	private DataViewListScrollComponent scrollView;
	[SerializeField]
	private Texture2D defaultIconImg;
	[SerializeField]
	private CaptureStudioIcon capturePrefab;
	[SerializeField]
	private Image blackCurtain;
	[SerializeField]
	[DisplayName("登録件数テキスト")]
	private Text txtRegister;
	[SerializeField]
	private GameObject gmoButtonCover;
	private string studioName;
	private Action<UserStudioFurniture> actLoadSet;
	private CaptureStudioIcon captureView;
	private List<UserStudioFurniture> furnitureSetList;
	private List<UserStudioFurniture> furnitureList;
	/// <summary>
	/// isOverWrite, currentSetName and lastSelectSetNo carry the chosen set from the confirm step
	/// to the success callbacks, which receive no set argument.
	/// </summary>
	private bool isOverWrite;
	private int cntRegister;
	private string currentSetName;
	/// <summary>
	/// Static so it survives this modal being destroyed and reopened; 1 is the top of a
	/// ScrollRect's normalized range.
	/// </summary>
	private static float lastScrollPosition = 1f;
	private int lastSelectSetNo;
	[SerializeField]
	private float fadeSpeed = 10f;
	/// <summary>
	/// ReLoadModal passes keepLastScrollPos true; any other caller leaves it false, which resets
	/// the list to the top.
	/// </summary>
	public void SetData(Action<UserStudioFurniture> _actLoadSet, bool keepLastScrollPos = false)
	{
		gmoButtonCover.SafeActive(false);
		actLoadSet = _actLoadSet;
		if (!keepLastScrollPos)
		{
			lastScrollPosition = 1f;
		}
	}

	protected override void ViewActionPrep()
	{
		// Both callbacks end in base.ViewActionPrep, so the modal still opens on failure, just
		// with an empty list.
		rapper.RequestApiAccess("studio/layout/set/list", null, SuccessedGetList, true, null, FailedGetList);
	}

	private void SuccessedGetList(ServerAccess access, AppData data)
	{
		AppData appData = data["action"];
		furnitureSetList = new List<UserStudioFurniture>();
		if (appData.ContainsKey("furniture_layout_list"))
		{
			foreach (AppData item3 in appData["furniture_layout_list"].getArray)
			{
				UserStudioFurniture userStudioFurniture = new UserStudioFurniture();
				userStudioFurniture.UpdateData(item3);
				furnitureSetList.Add(userStudioFurniture);
			}
		}
		base.ViewActionPrep();
	}

	private void FailedGetList(ServerAccess access, AppData data)
	{
		access.DoneStatusErrorDefault();
		furnitureSetList = new List<UserStudioFurniture>();
		base.ViewActionPrep();
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
		// cntRegister counts non-empty sets for the label, e.g. 3 filled out of 10 shows "3/10".
		furnitureList = new List<UserStudioFurniture>();
		using (List<UserStudioFurniture>.Enumerator enumerator = furnitureSetList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				UserStudioFurniture current = enumerator.Current;
				if (!current.isEmpty)
				{
					cntRegister++;
				}
				furnitureList.Add(current);
			}
		}
		// Orders rows by ascending furnitureSetId.
		furnitureList.Sort((UserStudioFurniture x, UserStudioFurniture y) => x.furnitureSetId - y.furnitureSetId);
		scrollView.InitData(furnitureList, "Prefabs/Studio/Parts/StudioFurnitureSetView", InitFurnitureSetView);
		txtRegister.SetLabel($"{cntRegister}/{furnitureList.Count}");
		// Restores only below 1, since 1 is already the top where a fresh list starts.
		if ((bool)scrollView && (bool)scrollView.scrollRect && lastScrollPosition < 1f)
		{
			Vector2 normalizedPosition = scrollView.scrollRect.normalizedPosition;
			normalizedPosition.y = lastScrollPosition;
			scrollView.scrollRect.normalizedPosition = normalizedPosition;
		}
	}

	protected override void ViewActionWillDisappear()
	{
		base.ViewActionWillDisappear();
		if ((bool)scrollView && (bool)scrollView.scrollRect)
		{
			// Stored here so the next instance opened by ReLoadModal can restore it.
			lastScrollPosition = scrollView.scrollRect.normalizedPosition.y;
		}
		// Removes a capture view that is still alive if the modal closes mid-capture.
		if (null != captureView)
		{
			UnityEngine.Object.Destroy(captureView.gameObject);
		}
	}

	private void InitFurnitureSetView(PrefabBehaviour prefabComponent, object data)
	{
		UserStudioFurniture sendCharaSet = data as UserStudioFurniture;
		// Reads the set's icon from disk for each row as it is set up.
		Texture2D setIcon = LoadStageSetIcon(sendCharaSet.furnitureSetId);
		StudioFurnitureSetView obj = prefabComponent as StudioFurnitureSetView;
		obj.SetData(sendCharaSet, setIcon, OnSelectChangeSetName, OnSelectSaveFurnitureSet, OnSelectLoadCharaSet, OnSelectRemoveFurnitureSet);
		obj.ViewWillApper(null);
	}

	/// <summary>
	/// Hides this modal before opening the confirm modal, and passes ReLoadModal to it so the list
	/// can be reopened from there.
	/// </summary>
	private void OpenConfilmModal(string title, string text, UserStudioFurniture furnitureData, Texture2D image, Texture2D preImage, Action<UserStudioFurniture> decide)
	{
		HideModal(delegate
		{
			ModalMonoManager.Open("Prefabs/Modal/Studio/StudioFurnitureSetConfilmModal", true, delegate(ModalController _mdl)
			{
				StudioFurnitureSetConfilmModalController studioFurnitureSetConfilmModalController = _mdl as StudioFurnitureSetConfilmModalController;
				if ((bool)studioFurnitureSetConfilmModalController)
				{
					studioFurnitureSetConfilmModalController.SetData(furnitureData, image, preImage, decide, ReLoadModal);
					AppData treeData = TreeData.Map;
					treeData["title"] = (AppData)(TreeData)title;
					treeData["message"] = (AppData)(TreeData)text;
					studioFurnitureSetConfilmModalController.DisplaySetting(treeData);
				}
			});
		});
	}

	private void OnSelectChangeSetName(UserStudioFurniture furnitureData, string newName)
	{
		Dictionary<object, object> dictionary = new Dictionary<object, object>();
		dictionary.Add("set_no", furnitureData.furnitureSetId);
		dictionary.Add("name", newName);
		IDictionary<object, object> parameter = dictionary;
		// Success reopens the modal so the row shows the new name.
		rapper.RequestApiAccess("studio/layout/set/name", parameter, SuccessedChangeName, true);
	}

	private void SuccessedChangeName(ServerAccess access, AppData data)
	{
		ReLoadModal(actLoadSet);
	}

	private void OnSelectLoadCharaSet(UserStudioFurniture furnitureData)
	{
		string title = "スタジオセット配置確認";
		// Falls back to the literal below when the text table gives null or empty.
		string text = AppTextData.GetText("Studio", 1206);
		if (string.IsNullOrEmpty(text))
		{
			text = "下記のスタジオセットを反映しますか";
		}
		OpenConfilmModal(title, text, furnitureData, LoadStageSetIcon(furnitureData.furnitureSetId), null, delegate(UserStudioFurniture setData)
		{
			if (actLoadSet != null)
			{
				actLoadSet(setData);
			}
		});
	}

	private void Hide()
	{
		HideModal(null);
	}

	private void OnSelectSaveFurnitureSet(UserStudioFurniture furnitureData)
	{
		// Saving proceeds only if at least one studio object is placed or the background item id
		// differs from 10000001; otherwise a message is shown whose close button reopens the list.
		if (StudioManager.instance.GetStudioObjectList().Count != 0 || StudioManager.instance.GetBackGroundData().itemId != 10000001)
		{
			string title = "スタジオセット登録確認";
			string text = AppTextData.GetText("Studio", 1207);
			if (string.IsNullOrEmpty(text))
			{
				text = "現在の配置をスタジオセットに登録します";
			}
			// The capture runs before the confirm modal so it can show the new image from slot 0
			// next to the set's current icon.
			SaveStageSetIcon(0, delegate
			{
				isOverWrite = false;
				currentSetName = furnitureData.setName;
				Texture2D preImage = null;
				// A non-empty set switches to the overwrite wording and shows its existing icon as
				// preImage; the text variable is captured and replaced here.
				if (!furnitureData.isEmpty)
				{
					preImage = LoadStageSetIcon(furnitureData.furnitureSetId);
					text = AppTextData.GetText("Studio", 1208);
					if (string.IsNullOrEmpty(text))
					{
						text = "現在の配置をスタジオセットに上書き登録します";
					}
					isOverWrite = true;
				}
				OpenConfilmModal(title, text, furnitureData, LoadStageSetIcon(0), preImage, RequestSaveFurnitureSet);
			});
		}
		else
		{
			HideModal(delegate
			{
				ModalMonoManager.OpenMessageModal(string.Empty, "撮影スタジオに\nスタジオアイテムが配置されていません。", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, ReLoadModal));
			});
		}
	}

	private void RequestSaveFurnitureSet(UserStudioFurniture setData)
	{
		// Returns with no request when no StudioManager instance exists.
		if (!(StudioManager.instance != null))
		{
			return;
		}
		lastSelectSetNo = setData.furnitureSetId;
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		// layout_no numbers objects from 1 in list order, e.g. three objects get 1, 2, 3;
		// base_layout_no is the parent's serverIndex, or 0 when there is no parent.
		int num = 1;
		foreach (StudioObject studioObject in StudioManager.instance.GetStudioObjectList())
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			dictionary.Add("layout_no", num);
			dictionary.Add("item_id", studioObject.itemId);
			if (studioObject.parentObject != null)
			{
				dictionary.Add("base_layout_no", studioObject.parentObject.serverIndex);
			}
			else
			{
				dictionary.Add("base_layout_no", 0);
			}
			// Positions are sent in the server's grid coordinates, not raw studio coordinates.
			Studio.GridPosition serverPosFromStudio = StudioManager.GetServerPosFromStudio(studioObject);
			dictionary.Add("pos_x", serverPosFromStudio.x);
			dictionary.Add("pos_y", serverPosFromStudio.y);
			list.Add(dictionary);
			num++;
		}
		Dictionary<object, object> dictionary2 = new Dictionary<object, object>();
		dictionary2.Add("set_no", setData.furnitureSetId);
		dictionary2.Add("furnitures", list);
		dictionary2.Add("bg_item_id", StudioManager.instance.GetBackGroundData().itemId);
		IDictionary<object, object> parameter = dictionary2;
		rapper.RequestApiAccess("studio/layout/set/save", parameter, SuccessedSaveFurnitureSet, true);
	}

	private void SuccessedSaveFurnitureSet(ServerAccess access, AppData data)
	{
		// Copies the slot 0 capture onto the saved set's file, e.g. set 3 gets testFile3.png, only
		// after the server accepted the save.
		string gET_IMAGE_PATH = AppDefine.TWITTER.GET_IMAGE_PATH;
		string str = "testFile" + 0 + ".png";
		string text = "testFile" + lastSelectSetNo + ".png";
		byte[] bytes = File.ReadAllBytes(gET_IMAGE_PATH + str);
		File.WriteAllBytes(gET_IMAGE_PATH + text, bytes);
		// Picks the overwrite or new-save message from isOverWrite, set in
		// OnSelectSaveFurnitureSet.
		string text2 = (!isOverWrite) ? $"「{currentSetName}」に\n登録しました。" : $"「{currentSetName}」に\n上書き登録しました。";
		ModalMonoManager.OpenMessageModal(string.Empty, text2, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, ReLoadModal));
	}

	private void OnSelectRemoveFurnitureSet(UserStudioFurniture furnitureData)
	{
		string title = "スタジオセット削除確認";
		string text = AppTextData.GetText("Studio", 1209);
		if (string.IsNullOrEmpty(text))
		{
			text = "下記のスタジオセットを削除しますか";
		}
		// Clearing is sent as a save with no furnitures, background 10000001 and a name built from
		// the set number, e.g. set 4 is renamed "スタジオセット4".
		OpenConfilmModal(title, text, furnitureData, LoadStageSetIcon(furnitureData.furnitureSetId), null, delegate(UserStudioFurniture setData)
		{
			lastSelectSetNo = setData.furnitureSetId;
			currentSetName = furnitureData.setName;
			List<Dictionary<string, int>> value = new List<Dictionary<string, int>>();
			Dictionary<object, object> dictionary = new Dictionary<object, object>();
			dictionary.Add("set_no", setData.furnitureSetId);
			dictionary.Add("furnitures", value);
			dictionary.Add("bg_item_id", 10000001);
			dictionary.Add("name", "スタジオセット" + setData.furnitureSetId);
			IDictionary<object, object> parameter = dictionary;
			rapper.RequestApiAccess("studio/layout/set/save", parameter, SuccessedRemoveFurnitureSet, true);
		});
	}

	private void SuccessedRemoveFurnitureSet(ServerAccess acess, AppData data)
	{
		// Deleting the icon file makes the row fall back to defaultIconImg.
		RemoveStageSetIcon(lastSelectSetNo);
		string text = $"「{currentSetName}」を\n削除しました。";
		ModalMonoManager.OpenMessageModal(string.Empty, text, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, ReLoadModal));
	}

	private void ReLoadModal()
	{
		ReLoadModal(actLoadSet);
	}

	/// <summary>
	/// Opens a new instance instead of refreshing this one, with keepLastScrollPos true so the
	/// static scroll position is restored.
	/// </summary>
	private void ReLoadModal(Action<UserStudioFurniture> _actLoadCharaset)
	{
		HideModal(delegate
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Studio/StudioFurnitureSetModal"), true, delegate(ModalController _modal)
			{
				StudioFurnitureSetModalController studioFurnitureSetModalController = _modal as StudioFurnitureSetModalController;
				if ((bool)studioFurnitureSetModalController)
				{
					studioFurnitureSetModalController.SetData(_actLoadCharaset, keepLastScrollPos: true);
				}
			});
		});
	}

	private void SaveStageSetIcon(int setNo, Action actEndSave)
	{
		StartCoroutine(IESaveStageSetIcon(setNo, actEndSave));
	}

	/// <summary>
	/// Sequence: block buttons, fade the curtain to 0.9 with the capture view hidden, show the
	/// capture view and fade on to 1, poll isSave each frame, destroy the view, run actEndSave,
	/// fade back in and unblock. If Instantiate gives nothing, none of it runs and actEndSave is
	/// never called.
	/// </summary>
	private IEnumerator IESaveStageSetIcon(int setNo, Action actEndSave)
	{
		captureView = UnityEngine.Object.Instantiate(capturePrefab);
		if ((bool)captureView)
		{
			gmoButtonCover.SafeActive(true);
			captureView.gameObject.SetActive(false);
			yield return FadeOut(0f, 0.9f);
			captureView.gameObject.SetActive(true);
			captureView.SetFilePath(AppDefine.TWITTER.GET_IMAGE_PATH, "testFile" + setNo + ".png");
			captureView.InitCaptureView(null);
			captureView.ViewWillApper(null);
			yield return FadeOut(0.9f);
			while (!captureView.isSave)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(captureView.gameObject);
			captureView = null;
			if (actEndSave != null)
			{
				actEndSave();
			}
			yield return FadeIn();
			gmoButtonCover.SafeActive(false);
		}
	}

	/// <summary>
	/// Sets alpha to min, then adds deltaTime × fadeSpeed per frame until it reaches max; at 60 fps
	/// with fadeSpeed 10 a step is about 0.167, so 0 to 0.9 takes about 6 frames and the last step
	/// can pass max.
	/// </summary>
	private IEnumerator FadeOut(float min = 0f, float max = 1f)
	{
		if ((bool)blackCurtain)
		{
			blackCurtain.SafeActive(true);
			Color col = blackCurtain.color;
			col.a = min;
			blackCurtain.color = col;
			float alpha = col.a;
			while (alpha < max)
			{
				col = blackCurtain.color;
				alpha += Time.deltaTime * fadeSpeed;
				col.a = alpha;
				blackCurtain.color = col;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Counts down from the curtain's current alpha until it reaches 0 or below, then hides the
	/// curtain.
	/// </summary>
	private IEnumerator FadeIn()
	{
		if ((bool)blackCurtain)
		{
			Color col = blackCurtain.color;
			float alpha = col.a;
			while (alpha > 0f)
			{
				col = blackCurtain.color;
				alpha -= Time.deltaTime * fadeSpeed;
				col.a = alpha;
				blackCurtain.color = col;
				yield return null;
			}
			blackCurtain.SafeActive(false);
		}
	}

	/// <summary>
	/// Slot 0 holds the latest capture; any slot without a file returns defaultIconImg.
	/// </summary>
	private Texture2D LoadStageSetIcon(int setNo)
	{
		string text = AppDefine.TWITTER.GET_IMAGE_PATH + "testFile" + setNo + ".png";
		if (File.Exists(text))
		{
			byte[] bytes = File.ReadAllBytes(text);
			return UtilFile.ConversionTexture(bytes, string.Empty);
		}
		return defaultIconImg;
	}

	private void RemoveStageSetIcon(int setNo)
	{
		// Builds the same path as LoadStageSetIcon and deletes the file only if it exists.
		string text = AppDefine.TWITTER.GET_IMAGE_PATH + "testFile" + setNo + ".png";
		if (File.Exists(text))
		{
			File.Delete(text);
		}
	}
}
