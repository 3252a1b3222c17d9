/*
 * Root app scene holding four view layers (background, main, front, modal), each a camera and
 * canvas exposed through properties that return null when the layer is unset. It also holds the
 * page, header and footer controllers and a toaster. On start it clears the asset cache and starts
 * touch handling on the modal camera. It saves the local revision when the app pauses or quits.
 */
using UnityEngine;
using Syrobex;

/// <summary>
/// ゲーム開始シーン
/// </summary>
public class AppScene : SceneBase {
	
	[SerializeField]
	protected ViewLayer	vlBackground;
	
	[SerializeField]
	protected ViewLayer	vlMain;
	
	[SerializeField]
	protected ViewLayer	vlFront;
	
	[SerializeField]
	protected ViewLayer	vlModal;
	
	[SerializeField]
	[DisplayName("トースター")]
	private Toaster toaster;
	
	public Syrobex.PageManager pageMgr;			//! ページ管理クラス
	
	public FrontController frontCtrl;

	public HeaderController headerCtrl;				//! ヘッダー管理クラス

	public FooterController footerCtrl;				//! フッター管理クラス

	public bool isLockShowToast = false;
	
	public Camera mainCamera {
		get { return (null != vlMain) ? vlMain.camera : null; }
	}
	
	public Canvas mainCanvas {
		get { return (null != vlMain) ? vlMain.canvas : null; }
	}
	
	public Camera bgCamera {
		get { return (null != vlBackground) ? vlBackground.camera : null; }
	}
	
	public Canvas bgCanvas {
		get { return (null != vlBackground) ? vlBackground.canvas : null; }
	}
	
	public Canvas modalCanvas {
		get { return (null != vlModal) ? vlModal.canvas : null; }
	}
	
	public Camera modalCamera {
		get { return (null != vlModal) ? vlModal.camera : null; }
	}
	
	
	public Canvas frontCanvas {
		get { return (null != vlFront) ? vlFront.canvas : null; }
	}
	
	public Camera frontCamera {
		get { return (null != vlFront) ? vlFront.camera : null; }
	}

	[System.Serializable]
	protected class ViewLayer {
		public Camera camera;
		public Canvas canvas;
		[SerializeField]
		private Transform trnRoot;
		
		/// <summary>
		/// Prefers the explicit root transform, falls back to the canvas's own transform, and
		/// returns null when neither is set.
		/// </summary>
		public Transform canvasTransform {
			get {
				if(null != trnRoot) {
					return trnRoot;
				}
				return (null != canvas) ? canvas.transform : null;
			}
		}
	}
	
	/// ターゲットフレームの設定
	protected void SettingFPS(int target) {
		Application.targetFrameRate = target;
		// A nonzero vSyncCount makes Unity ignore targetFrameRate: 60 syncs to every vertical
		// blank and 30 to every second one. Any other target turns vSync off so the frame rate
		// setting applies.
		if(target == 60) { 
			QualitySettings.vSyncCount = 1;
		}
		else if(target == 30){
			QualitySettings.vSyncCount = 2;
		}
		else {
			QualitySettings.vSyncCount = 0;
		}
		
	}
	
	protected override void Awake() {
		base.Awake();
		
		Caching.CleanCache();
		
		ScreenTouchManager.StartUp(vlModal.camera);
	}
	
	public void ToastRegist(string messega) {
		if(null != toaster) {
			toaster.Regist(messega);
		}
	}
	
	public void ToastShow() {
		if(null != toaster) {
			toaster.Show();
		}
	}
	
	public void InitTutorial() {
		TutorialManager tutorialMgr = TutorialManager.CreateInstance(Syrobex.SyrobexSystem.Instance.transform);
		if(null != tutorialMgr) {
			tutorialMgr.Init(modalCamera, modalCanvas);
		}
	}
	
	protected virtual void OnApplicationPause(bool pause) {
		// Saves only when pausing, not on resume.
		if(true == pause) {
			FileManager.SaveLocalRevision();
		}
	}
	
	private void OnApplicationQuit() {
		FileManager.SaveLocalRevision();
	}
}
