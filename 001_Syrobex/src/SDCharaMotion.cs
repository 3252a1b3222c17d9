/*
 * Motion configured from a MotionSetting entry: Execute sets "event" when the entry has no start
 * clip or "trigger" when it has one, and applies its pet state. Finish clears "event" or sets
 * "finish" depending on the end clip and returns the pet state to WAIT.
 */
using UnityEngine;

public class SDCharaMotion : CharaMotion{

	private Syrobex.MotionSetting.Data data;
	private SDCharaView sdChara;

	public SDCharaMotion(Syrobex.MotionSetting.Data _data, SDCharaView _sdChara) : base(_sdChara != null ? _sdChara.animator : null){
		this.data = _data;
		sdChara = _sdChara;
	}

	public override string name{
		get{ return data != null ? data.keyword : string.Empty; }
	}

	public override void Execute(){
		if(null != myAnimator){
			if(null == data.startClip){
				myAnimator.SetBool("event",true);
			}else{
				myAnimator.SetBool("trigger",true);
			}
		}
		if(null != sdChara){
			sdChara.SetPetState(data.petState);
		}
	}

	public override void Finish(){
		if(null != myAnimator){
			if(null == data.endClip){
				myAnimator.SetBool("event",false);
			}else{
				myAnimator.SetBool("finish",true);
			}
		}
		if(null != sdChara){
			sdChara.SetPetState(Syrobex.MotionSetting.PET_STATE.WAIT);
		}
	}

}
