/// <summary>
/// Android の権限. 名前は "android.permission." に続く Android の定数名そのもの.
/// </summary>
public enum AndroidPermission
{
	WRITE_EXTERNAL_STORAGE,
}
