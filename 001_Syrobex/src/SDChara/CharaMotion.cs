/*
 * Motion objects for a character Animator: each motion switches its animator state on in Execute
 * and off in Finish, and the factory builds a motion from a short name by reflection. Most
 * concrete motions set one bool parameter true when entered and false when left, while IdleMotion
 * changes nothing. A null animator makes Execute and Finish do nothing.
 */
using UnityEngine;

public abstract class CharaMotion
{
	protected Animator myAnimator;
	/// <summary>
	/// Short motion name; the SDChara classes return the same name the factory uses to build them.
	/// </summary>
	public abstract string name{get;}
	
	public CharaMotion(){}
	public CharaMotion(Animator animator){
		this.myAnimator = animator;
	}

	public void SetAnimator(Animator animator){
		this.myAnimator = animator;
	}

	// このモーションに遷移した時に呼ばれます
	public virtual void Execute(){
		
	}

	// このモーションを抜ける時に呼ばれます
	public virtual void Finish(){
		
	}
}

namespace SDChara{
	public static class CharaMotionFactory{
		
		public static CharaMotion Create(string name, Animator animator){
			
			CharaMotion motion = null;
			try{
				// For example "Walk" becomes "SDChara.WalkMotion"; Type.GetType without an
				// assembly name searches only the calling assembly and mscorlib, and an unknown
				// name returns null.
				string className = "SDChara." + name + "Motion";
				var type = System.Type.GetType(className);
				// CreateInstance passes the animator to the one-argument constructor each motion
				// declares; any exception, such as a type that is not a CharaMotion, is logged and
				// null is returned.
				motion = (type != null) ? (CharaMotion)System.Activator.CreateInstance(type, animator) : null;
			}catch(System.Exception e){
				AppDebug.LogWarning(e.Message, "Develop");
			}
			
			return motion;
		}
	}

	/// <summary>
	/// Has no animator parameter, so entering or leaving it leaves the animator unchanged.
	/// </summary>
	public class IdleMotion : CharaMotion{
		
		public IdleMotion(Animator animator) : base(animator){}

		public override string name{
			get{
				return "Idle";
			}
		}
	}

	public class WalkMotion : CharaMotion{
		
		public WalkMotion(Animator animator) : base(animator){}
		
		/// <summary>
		/// Animator bool parameter held true for as long as this motion is current.
		/// </summary>
		private string key = @"walk";
		
		public override string name{
			get{
				return "Walk";
			}
		}
		
		public override void Execute(){
			if(null != myAnimator){
				myAnimator.SetBool( key, true);
			}
		}
		
		public override void Finish(){
			if(null != myAnimator){
				myAnimator.SetBool( key, false);
			}
		}
	}

	public class CatchedMotion : CharaMotion{
		
		public CatchedMotion(Animator animator) : base(animator){}
		
		private string key = @"charaCatched";
		
		public override string name{
			get{
				return "Catched";
			}
		}
		
		public override void Execute(){
			if(null != myAnimator){
				myAnimator.SetBool( key, true);
			}
		}
		
		public override void Finish(){
			if(null != myAnimator){
				myAnimator.SetBool( key, false);
			}
		}
	}

	public class WaveHandsMotion : CharaMotion{
		
		public WaveHandsMotion(Animator animator) : base(animator){}
		
		private string key = @"charaWaveHand";
		
		public override string name{
			get{
				return "WaveHands";
			}
		}
		
		public override void Execute(){
			if(null != myAnimator){
				myAnimator.SetBool( key, true);
			}
		}
		
		public override void Finish(){
			if(null != myAnimator){
				myAnimator.SetBool( key, false);
			}
		}
	}

	public class SitDownMotion : CharaMotion{
		
		public SitDownMotion(Animator animator) : base(animator){}
		
		private string key = @"charaSitDown";
		
		public override string name{
			get{
				return "SitDown";
			}
		}
		
		public override void Execute(){
			if(null != myAnimator){
				myAnimator.SetBool( key, true);
			}
		}
		
		public override void Finish(){
			if(null != myAnimator){
				myAnimator.SetBool( key, false);
			}
		}
	}

	public class HoldMotion : CharaMotion{
		
		public HoldMotion(Animator animator) : base(animator){}
		
		private string key = @"holdLongNote";
		
		public override string name{
			get{
				return "Hold";
			}
		}
		
		public override void Execute(){
			if(null != myAnimator){
				myAnimator.SetBool( key, true);
			}
		}
		
		public override void Finish(){
			if(null != myAnimator){
				myAnimator.SetBool( key, false);
			}
		}
	}

	public class TurnPoseMotion : CharaMotion{
		
		public TurnPoseMotion(Animator animator) : base(animator){}
		
		private string key = @"charaTurnPose";
		
		public override string name{
			get{
				return "TurnPose";
			}
		}
		
		public override void Execute(){
			if(null != myAnimator){
				myAnimator.SetBool( key, true);
			}
		}
		
		public override void Finish(){
			if(null != myAnimator){
				myAnimator.SetBool( key, false);
			}
		}
	}
}
