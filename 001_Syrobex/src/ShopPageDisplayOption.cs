/*
 * Shop page display option; both constructors are empty and ignore the given app data.
 */
using UnityEngine;

public class ShopPageDisplayOption : PageDisplayOption
{
	public ShopPageDisplayOption(){}
	public ShopPageDisplayOption(AppData appData){}
}
