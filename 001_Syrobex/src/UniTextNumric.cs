/*
 * A number label that zero-pads integers or fixes float decimals to displayDigit, then hands the
 * result to UniText, which adds the prefix and suffix.
 */
using UnityEngine;

public class UniTextNumric : UniText 
{
	public enum NUMBER_TYPE
	{
		INT = 0,
		FLOAT = 1,
	}
	
	[SerializeField, Header("Numric")]
	private NUMBER_TYPE numberType;

	[SerializeField, DisplayName("最低表示桁数")]
	private int displayDigit;

	public override string text{
		get
		{
			return base.text;
		}
		set
		{
			string message = value;
			switch(numberType)
			{
			case NUMBER_TYPE.INT:
				int intResult;
				// Text that does not parse passes through unchanged, as does any value when
				// displayDigit is 0 or less.
				if(int.TryParse(value, out intResult) == true)
				{
					if(displayDigit > 0)
					{
						// D pads to at least displayDigit digits, so 7 with 3 gives "007" and -7
						// gives "-007", while 12345 stays whole.
						string format = "{0:D" + displayDigit + "}";
						message = string.Format(format, intResult);
					}
				}
				break;
			case NUMBER_TYPE.FLOAT:
				float floatResult;
				if(float.TryParse(value, out floatResult) == true)
				{
					if(displayDigit > 0)
					{
						// F is fixed-point with displayDigit decimals, for example 1.5 with
						// displayDigit 2 gives "1.50".
						string format = "{0:F" + displayDigit + "}";
						message = string.Format(format, floatResult);
					}
				}
				break;
			}
			base.text = message;
		}
	}
}
