/// <summary>
/// アイテム効果データ
/// </summary>
public class MstItemEffectData
{
	//--------------------------
	// Function
	//--------------------------

	// コンストラクタ
	public MstItemEffectData( int type )
	{
		// Builds an effect from a type alone; id, itemEffectId and effectValue keep their default
		// of 0.
		this.effectType = type;
	}

	// コンストラクタ
	public MstItemEffectData( AppData appData )
	{
		// Copies all four columns at construction, so the AppData row is not kept. The row's id
		// and item_effect_id are stored as separate values.
		this.id = (int)appData[ "id" ];
		this.itemEffectId = (int)appData[ "item_effect_id" ];
		this.effectType = (int)appData[ "effect_type" ];
		this.effectValue = (int)appData[ "effect_value" ];
	}

	//--------------------------
	// Get : Set
	//--------------------------
	
	//生ID
	public int id
	{ get; private set; }

	//エフェクトを所有しているID
	public int itemEffectId
	{ get; private set; }

	//エフェクトタイプ
	public int effectType
	{ get; private set; }

	//エフェクトの効果
	public int effectValue
	{ get; private set;	}
}
