using UnityEngine;

// singleton
public class OtoGameOwner {
	protected static OtoGameOwner _instance;
	
	protected OtoGameOwner() {}
	
	public static OtoGameOwner Instance
	{
		get{	
			if(_instance==null){
				// Subclasses must set _instance before first access, else the base class is
				// created.
				_instance = new OtoGameOwner();
			}
			return _instance;
		}
    }
    
    public delegate void ContinueCallbackDone(bool succeeded, int numMelodicianStones);
    
    public virtual void OtoGameContinueCallback(int numMelodicianStones, ContinueCallbackDone done)
    {
        // "numMelodicianStones - 1" is eating user's stone substitude method open to subclasses for a variation
        if (numMelodicianStones > 0) numMelodicianStones--;
        
        bool ok = true;
        // Zero stones still reports success, count unchanged.
        done(ok, numMelodicianStones);
    }
}
