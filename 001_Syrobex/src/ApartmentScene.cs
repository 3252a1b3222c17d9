/*
 * Hosts the apartment view: Awake records the camera's starting position and zoom, then gets or
 * adds an ApartmentManager bound to the camera and canvas. On appear, the manager builds the
 * apartment before the base instantiation step runs. On disappear, the camera is restored and the
 * manager is re-initialised.
 */
using UnityEngine;
using System.Collections;
using Syrobex;

public class ApartmentScene : SceneBase {
	[SerializeField]
	private Camera displayCamera;
	
	[SerializeField]
	private Canvas displayCanvas;
	
	private ApartmentManager manager;
	
	private Vector3 defaultCameraPosition = new Vector3(0F, 0F, 0F);
	
	private float defaultOrthographicSize;
	
    protected override void Awake() {
		// The fallbacks of Vector3.zero and size 1 apply only when no camera is assigned.
		defaultCameraPosition = (null != displayCamera) ? displayCamera.transform.position : Vector3.zero;
		
		defaultOrthographicSize = (null != displayCamera) ? displayCamera.orthographicSize : 1F;
		
		manager = this.gameObject.GetComponent<ApartmentManager>();
		if(null == manager) {
			manager = this.gameObject.AddComponent<ApartmentManager>();
		}
		
		if(null != manager) {
			
			manager.Init(displayCamera, displayCanvas);
		}
	}
	
    protected override void ViewActionPrep() {
		displayCamera.enabled = true;
		this.gameObject.SafeActive(true);
		this.ViewPreped();
    }
    
	protected override void ViewActionInstantiate() {
		if(null != manager) {
			// base.ViewActionInstantiate is passed as the completion callback, so the base step
			// runs only after the manager finishes.
			manager.InitApartment(base.ViewActionInstantiate);
		}
		else {
			base.ViewActionInstantiate();
		}
    }
	
	protected override void ViewActionWillDisappear() {
		displayCamera.transform.position = defaultCameraPosition;
		
		displayCamera.orthographicSize = defaultOrthographicSize;
		
		if(null != manager) {
			manager.Init(displayCamera, displayCanvas);
		}
		
		displayCamera.enabled = false;
    }
	
	private IEnumerator WaitSkit() {
		while(true == manager.isSkitRun) {
			yield return null;
		}
		
		ViewDidDisappear();
	}
}
