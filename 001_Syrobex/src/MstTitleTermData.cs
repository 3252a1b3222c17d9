/*
 * Holds one title background term; each field is set through GetData only when its key exists.
 * inSchedule checks the current time against the valid range.
 */
using System ;
public class MstTitleTermData{
	public int		titleTermId;
	
	public int 		backgroundId;
	public DateTime	validFrom;
	public DateTime	validTo;

	public MstTitleTermData( AppData appData ){
		
		appData.GetData( "title_term_id",( AppData val )=>{ titleTermId = (int)val; } );
		appData.GetData( "background_id",( AppData val )=>{ backgroundId = (int)val; } );
		appData.GetData( "valid_from",( AppData val )=>{ validFrom = AppUtility.GetDateTime( (string)val ); }  ) ;
		appData.GetData( "valid_to",( AppData val )=>{ validTo = AppUtility.GetDateTime( (string)val ); }  ) ;
	}

	public bool inSchedule{
		get{
			return AppDateTime.IsWithIn( validFrom,validTo );
		}
	}
	/// <summary>
	/// Zero-pads the background id to three digits: backgroundId 7 with name "bg.png" gives
	/// "title/007/bg.png".
	/// </summary>
	public string GetResorcePath( string name ){
		return string.Format( "{0}{1:D3}/{2}","title/",backgroundId,name );
	}
}
