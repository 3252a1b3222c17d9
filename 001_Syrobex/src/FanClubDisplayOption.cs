/*
 * Paging options for the fan club; both constructors just call the base constructor.
 */
using UnityEngine;

/// <summary>
/// ファンクラブのページング制御
/// </summary>
public class FanClubDisplayOption : PageDisplayOption {

	public FanClubDisplayOption() : base() {
	}


	public FanClubDisplayOption( AppData appData )
		: base() {

	}
}
