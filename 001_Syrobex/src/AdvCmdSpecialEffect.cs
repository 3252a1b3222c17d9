/*
 * Declares the sprite-effect command entry point, which takes an AdvCommand.
 */
using UnityEngine;

/// <summary>
/// アドベンチャー用にカスタマイズした特殊演出画像を表示する
/// </summary>
public class AdvCmdSpecialEffect
{
	public static void DrawSpriteEffect( AdvCommand cmdInfo )
	{
		
    }
}
