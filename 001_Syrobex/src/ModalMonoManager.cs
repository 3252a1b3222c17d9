/*
 * Keeps the stack of open modal controllers, with the newest last, and the shared shadow backdrop
 * behind them. The Open helpers build display data and go through ShowModal. ShowModal starts a
 * coroutine that loads the prefab under the modal root, adds the controller to the stack and steps
 * it through prep, instantiate and appear. HideModal removes a controller once its destroy
 * finishes, and hides the shadow when the stack empties. Escape cancels the newest modal. Init
 * must set the canvas and root before ShowModalCore can load anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalMonoManager : ContentsBehaviour<ModalMonoManager>
{
	private LinkedList<ModalController> _currentModalCtrl;
	public LinkedList<ModalController> currentModalCtrl
	{
		get
		{
			if (null == _currentModalCtrl)
			{
				_currentModalCtrl = new LinkedList<ModalController>();
			}
			return _currentModalCtrl;
		}
	}
	public static bool IsExist
	{
		get
		{
			// With no manager instance, no modal is reported.
			return null != Instance ? 0 < Instance.currentModalCtrl.Count : false;
		}
	}
	public GameObject modalShadow;

	[SerializeField]
	private Camera displayCamera;	//(AppRoot.display.mainCamera)(カメラ
	[SerializeField]
	private Canvas displayCanvas;	//(AppRoot.display.canvas)(キャンバス
	[SerializeField]
	private Transform trnModalRoot;//ルートトランスフォーム)
	
	public static void ActiveShadow(bool active)
	{
		if(null != Instance)
		{
			Instance.modalShadow.SafeActive(active);
		}
	}
	public static void SetShadowFirstSibling()
	{		
		if(null != Instance)
		{
			Instance.modalShadow.transform.SetAsFirstSibling();
		}
	}
	public static void SetShadowLastSibling()
	{		
		if(null != Instance)
		{
			Instance.modalShadow.transform.SetAsLastSibling();
		}
	}
	protected virtual void Update()
	{
		if( UnityEngine.Input.GetKeyUp( KeyCode.Escape ) )
		{
			// Escape is ignored while isProcess is set or no modal is open; otherwise only the
			// newest modal gets the cancel.
			if(!isProcess && 0 < currentModalCtrl.Count)
			{
				var modal = currentModalCtrl.Last.Value;
				if(null != modal)
				{
					modal.OnCancelButton();
				}
			}
		}
	}
	public void Init(Camera camera, Canvas canvas, Transform root)
	{
		displayCamera = camera;
		displayCanvas = canvas;
		trnModalRoot = root;

		// Clearing the list drops references only; modals already shown are not hidden here.
		currentModalCtrl.Clear();

		// The canvas transform becomes the root when no root is given.
		if(null != displayCanvas && null == trnModalRoot)
		{
			trnModalRoot = displayCanvas.transform;
		}
			
		if(null != trnModalRoot)
		{
			// The backdrop is the root's child named "shadow"; if none exists, modalShadow keeps
			// its earlier value.
			var trn = trnModalRoot.Find("shadow");
			if(null != trn){
				modalShadow = trn.gameObject;
			}
		}
	}

	//モーダル表示
	public System.Collections.IEnumerator ShowModal(DisplayOption option,
		bool isShadow = true,
		System.Action<ModalController> callback = null
	){
		// A null option returns null without locking input or starting anything.
		if(null == option) {
			return null;
		}
		// ProcessIncrement here pairs with the ProcessDecrement that ends each path through
		// ShowModalCore.
		AppManager.LockInput(false);
		ProcessIncrement();
		modalShadow.SafeActive(isShadow);
		// The same enumerator is both started and returned, so callers can yield on it to wait for
		// the modal to appear.
		var ie = ShowModalCore(option, callback);
		StartCoroutine(ie);
		return ie;
	}
	private System.Collections.IEnumerator ShowModalCore(DisplayOption option,System.Action<ModalController> callback = null)
	{
		// Without a canvas, the load is skipped and the shadow is hidden only if no other modal
		// remains.
		if(null == displayCanvas) {
			AppManager.LockInput(true);
			if(currentModalCtrl.Count == 0) {
				modalShadow.SafeActive(false);
			}
			ProcessDecrement();
			yield break;
		}

		ModalController modalCtrl = null;
		bool isLoaded = false;
		PrefabBehaviour.Load<ModalController>(option, trnModalRoot, (view) => {
			modalCtrl = view;isLoaded = true;
		}, Cache.CACHE_TYPE.PANEL, null);
		
		// The loader reports through a callback, so the coroutine polls once per frame until it
		// fires.
		while(!isLoaded) { yield return null; }

		AppManager.LockInput(true);
		
		// A failed load hides the backdrop when no other modal is open and never joins the stack.
		if(modalCtrl == null)
		{
			AppDebug.LogError("Error ShowModal Failer is " + option.prefabPath, "Develop");
			if(currentModalCtrl.Count == 0) {
				modalShadow.SafeActive(false);
			}
		}
		else
		{
			if(callback != null)
			{
				// The caller's callback runs before the modal joins the stack and before prep, so
				// button and text setup happen before it appears.
				callback(modalCtrl);
			}
			if(modalCtrl != null)
			{
				currentModalCtrl.AddLast(modalCtrl);
			}
			// Each stage runs only while isError stays false, but an errored modal still remains
			// in the list.
			if(modalCtrl != null && !modalCtrl.isError){
				yield return modalCtrl.PrepPrefab();
			}
			if(modalCtrl != null && !modalCtrl.isError){
				yield return modalCtrl.InstantiatePrefab();
			}
			if(modalCtrl != null && !modalCtrl.isError){
				yield return modalCtrl.AppearPrefab();
			}
		}
		ProcessDecrement();
		
	}
	
	public void HideModal(ModalController modalCtrl, System.Action cb = null)
	{
		if(modalCtrl == null) {
			if(null != cb) {cb();}
			return;
		}
		
		modalCtrl.ViewWillDestroy((prefabBehaviour) => {

			// A controller already removed leaves cb uncalled, which also stops a HideModalAll
			// chain at that point.
			if(!currentModalCtrl.Contains(modalCtrl)) {
				return;
			}

			currentModalCtrl.Remove(modalCtrl);
			
			AppDebug.Log("HideModal.ViewWillDestroy" + currentModalCtrl.Count, "Develop");
			
			if(currentModalCtrl.Count == 0) {
				modalShadow.SafeActive(false);
			}
			if(null != cb) {
				cb();
			}
		});
	}

	//全てのモーダルを閉じる
	public void HideModalAll(System.Action cb = null)
	{
		// Closes the newest modal, then calls itself from that close's callback, so modals close
		// one at a time, newest first, until the list is empty.
		if(0 >= currentModalCtrl.Count) {
			if(null != cb) {cb();}
			return;
		}
		HideModal(currentModalCtrl.Last.Value ,()=>{ HideModalAll(cb);});
	}

	//モーダルを一つ閉じる
	public bool HideModal()
	{
		// Returns false only when no modal is open.
		if(0 >= currentModalCtrl.Count) {
			return false;
		}
		var modalCtrl = currentModalCtrl.Last.Value;
		if(modalCtrl.isProcess) {
			return true;
		}
		return true;
	}

	private void CurrentModalDispForeground(ModalController currentModalCtrl)
	{

	}
	
	public ModalController GetFrontModal()
	{
		// Returns the earliest-opened modal still in the list, or null when none is open.
		var tCurrent = currentModalCtrl.First;
		return tCurrent != null ? tCurrent.Value : null;
	}

	//=========================================================================
	//INTERFACE
	//=========================================================================
	public static System.Collections.IEnumerator Open(string prefabPath, bool isShadow = true, System.Action<ModalController> callback = null)
	{
		if(null != Instance){
			return Instance.ShowModal(new DisplayOption(prefabPath), isShadow, callback);
		}
		return null;
	}
	public static System.Collections.IEnumerator Open(DisplayOption option, bool isShadow = true, System.Action<ModalController> callback = null)
	{
		if(null != Instance){
			return Instance.ShowModal(option, isShadow, callback);
		}
		return null;
	}
	public static System.Collections.IEnumerator Open(DisplayOption option, System.Action<ModalController> callback)
	{
		return Open(option, true, callback);
	}

	/// <summary>
	/// Every message modal loads the same standard prefab; null button options are passed through
	/// as given.
	/// </summary>
	public static void OpenMessageModal(string title, string message, BTN_TYPE btnType, BtnOption decide, BtnOption cancel, BtnOption center,TextAnchor alignment = TextAnchor.MiddleCenter)
	{
		
		//共通のメッセージモーダルを開く
		var data = TreeData.Map;
		data["title"] = title;
		data["message"] = message;
		data["alignment"] = (int)alignment;
		data["button_type"] = (int)btnType;
		Open(new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true, (modal) => 
		{
			var btnmodal = modal as ButtonStandardModalController;
			if(null != btnmodal) 
			{
				btnmodal.SetDecideButton(decide);
				btnmodal.SetCancelButton(cancel);
				btnmodal.SetCenterButton(center);
				btnmodal.DisplaySetting(data);
			}
		});
	}

	public static void OpenMessageModal(string title, string message, BTN_TYPE btnType = BTN_TYPE.CLOSE, BtnOption decide = null, BtnOption cancel = null, TextAnchor alignment = TextAnchor.MiddleCenter)
	{
		OpenMessageModal(title, message,btnType, decide, cancel, null, alignment);
	}

	public static void OpenMessageModal(AppData display, BtnOption decide = null, BtnOption cancel = null)
	{
		//共通のメッセージモーダルを開く
		Open(new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true, (modal) => 
		{
			var btnmodal = modal as ButtonStandardModalController;
			if(null != btnmodal) 
			{
				btnmodal.SetDecideButton(decide);
				btnmodal.SetCancelButton(cancel);
				btnmodal.DisplaySetting(display);
			}
		});
	}

	public static void OpenSystemMessageModal(string title, string message, BTN_TYPE btnType, BtnOption decide = null, BtnOption cancel = null, TextAnchor alignment = TextAnchor.MiddleCenter, int se = (int)CRIWAREAudioManager.ADX2_CUE_ID.SE_SYSTEM_WINDOW)
	{
		//共通のメッセージモーダルを開く
		var data = TreeData.Map;
		data["title"] = title;
		data["message"] = message;
		data["alignment"] = (int)alignment;
		data["button_type"] = (int)btnType;
		// The system variant also sets the opening sound and moves the modal to the front.
		data["open_se"] = se;
		Open(new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true, (modal) => 
		{
			var btnmodal = modal as ButtonStandardModalController;
			if(null != btnmodal) 
			{
				btnmodal.SetDecideButton(decide);
				btnmodal.SetCancelButton(cancel);
				btnmodal.DisplaySetting(data);
				btnmodal.MoveToFront();
			}
		});
	}

	public static void OpenDownloadCheckModal(string title, float dlSize, BTN_TYPE btnType, BtnOption decide = null, BtnOption cancel = null)
	{
		//共通のメッセージモーダルを開く
		var data = TreeData.Map;
		data["title"] = title;
		data["message"] = dlSize.ToString();
		data["button_type"] = (int)btnType;
		data["open_se"] = 5;
		// Sizes above 20 add the disp_wifi key, for example 25 adds it and 20 does not.
		if(20 < dlSize)
		{
			data["disp_wifi"] = string.Empty;
		}


		Open(new DisplayOption("Prefabs/Modal/Common/DownloadCheckModal"), true, (modal) => 
		{
			var btnmodal = modal as DownloadCheckModalController;
			if(null != btnmodal) 
			{
				btnmodal.SetDecideButton(decide);
				btnmodal.SetCancelButton(cancel);
				btnmodal.DisplaySetting(data);
				btnmodal.MoveToFront();
			}
		});
	}

	//アイテム詳細ダイアログ表示
	public static void OpenItemInfoModal(MstItemData itemData, System.Action closeAction = null)
	{
		// The prefab path comes from the item data itself, so each item can use its own info
		// modal.
		Open(new DisplayOption(itemData.itemInfoModalPrefabPath), true, (modal) => 
		{
			var infomodal = modal as ItemInfoModalController;
			if(null != infomodal)
			{
				infomodal.SetData(itemData, closeAction);
			}
		});
	}

	public static void OpenItemInfoModal(GetItemData getItemData, System.Action closeAction = null)
	{
		Open(new DisplayOption(getItemData.item.itemInfoModalPrefabPath), true, (modal) => 
		{
			var infomodal = modal as ItemInfoModalController;
			if(null != infomodal)
			{
				infomodal.SetData(getItemData, closeAction);
			}
		});
	}
}
