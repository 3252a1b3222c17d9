using UnityEngine;

/**
 * Pool for pre-defined OtoAudioSource instances.
 * Caller can create a OtoAudioSourcePool using proto OtoAudioSource instance,
 * then ask the pool for an OtoAudioSource instance on demand.
 */
public class OtoAudioSourcePool : OtoComponentPool<OtoAudioSource> {

	/**
	 * Initialize a pool with a prototype OtoAudioSource instance.
	 */
	public OtoAudioSourcePool(OtoAudioSource proto, int initialCapacity = 2) : base(proto, initialCapacity) {
	}
	
	/// <summary>
	/// Each fetch resets the source from the prototype, including its clip, and hands it back
	/// inactive; the caller activates it.
	/// </summary>
	override protected OtoAudioSource InitializeObject(OtoAudioSource obj) {
		base.InitializeObject(obj);

		// Assumes Proto is still set, which holds until Destruct is called.
		obj.transform.SetParent(Proto.transform.parent);
		obj.gameObject.SetActive(true);
		obj.enabled = false;
		obj.Stop();
		obj.GetComponent<AudioSource>().SetClip(Proto.GetComponent<AudioSource>().clip); 
		obj.CopyProperties(Proto);
		obj.gameObject.SetActive(false);
		return obj;
	}

	override protected void OrphanObject(OtoAudioSource obj) {
		obj.Stop();
		base.OrphanObject(obj);
	}

	override protected void FinalizeObject(OtoAudioSource obj) {
		if(obj) {
			obj.Destruct();
		}
	}

		/// <summary>
		/// Put only sets the slot to null, so the list length is unchanged while it is being
		/// enumerated.
		/// </summary>
		public void CollectFinishedAudioSources(double time) {
			//collect finished OtoAudioSource instances
			foreach (var obj in this.InUseObjects)
			{
				if(!obj.IsFinished(time)) {
					continue;
				}
				// The checks here return before Put for every object, so nothing is collected by
				// this loop.
				if(!obj.HasAudioEventHandlers) { //if no events, quit soon.
					continue;
				}
				if(!obj.IsFinished(time)) {
					continue;
				}
				if(obj.HasAudioEventHandlers) { //if events are already registered, quit without checking state
					continue;
				}

				this.Put(obj);
			}
		}
}
