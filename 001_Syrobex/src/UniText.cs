/*
 * Text that wraps every assigned string in strPrefix and strSuffix, unless both are empty. The
 * getter returns the wrapped string, so assigning it back wraps it again: "a" with prefix "[" and
 * suffix "]" becomes "[a]", then "[[a]]".
 */
using UnityEngine;
using UnityEngine.UI;

public class UniText : Text
{
	[SerializeField, Header("UniText"), DisplayName("接頭語")]
	public string strPrefix = string.Empty;

	[SerializeField, DisplayName("設備語")]
	public string strSuffix = string.Empty;

	public override string text{
		get
		{
			return base.text;
		}
		set
		{
			if(string.IsNullOrEmpty(strPrefix) && string.IsNullOrEmpty(strSuffix))
			{
				base.text = value;
			}
			else
			{
				base.text = string.Format("{0}{1}{2}",strPrefix,value,strSuffix);
			}
		}
	}
}
