/*
 * Holds one growth-board panel's master row. The constructor copies ids, texts and the VM count
 * out of the AppData row. Effects, costs and conditions are fetched from Cache.mst by group or
 * cost id only when each list property is first read. Once a list is loaded, its getter returns
 * the same reference without asking Cache.mst again. mainEffect builds on effectList to pick the
 * single effect used for display.
 */
using System.Collections.Generic;

/// <summary>
/// ボードにおけるパネルのデータ
/// </summary>
public class MstGrowthBoardPanelData
{
	//--------------------------
	// Function
	//--------------------------

	// コンストラクタ
	public MstGrowthBoardPanelData( AppData appData )
	{
		// Null marks a list as not loaded yet. If Cache.mst returns null, the field stays null and
		// the next read queries again.
		_effectList = null;
		_costList = null;
		_conditionList = null;

		this.boardId = (int)appData[ "growth_board_id" ];
		this.panelIndex = (int)appData[ "panel_id" ];
		// prev_panel_id is stored under the name lastPanelIndex.
		this.lastPanelIndex = (int)appData[ "prev_panel_id" ];
		this.positionIndex = (int)appData[ "position" ];
		this.title = (string)appData[ "panel_title" ];
		this.description = (string)appData[ "panel_description" ];
		// panel_reward_group_id becomes effectGroupId, the key later passed to
		// GetGrowthBoardEffect.
		this.effectGroupId = (int)appData[ "panel_reward_group_id" ];
		this.costId = (int)appData[ "release_cost_id" ];
		this.conditionGroupId = (int)appData[ "release_condition_group_id" ];
		this.vmNum = (int)appData[ "release_cost_vm_num" ];
	}

	// パネル効果リスト
	public List<MstGrowthBoardPanelEffectData> effectList
	{
		get
		{
			// Lazy load: the effect group is looked up once per instance, on the first read.
			if ( _effectList == null )
			{
				AppDebug.Log("effectGroupId" + this.effectGroupId ,"Develop");
				_effectList =  Cache.mst.GetGrowthBoardEffect( this.effectGroupId );
			}
			return _effectList;
		}
	}

	// メインの効果(効果が２つ以上ある場合は、レアリティアップを表示する)
	public MstGrowthBoardPanelEffectData mainEffect
	{
		get
		{			
			// With two or more effects, the first EXTRA_RARITY entry wins. For example, [stat,
			// EXTRA_RARITY, EXTRA_RARITY] gives the second entry. Each read scans the list again.
			if ( effectList.Count > 1 )
			{
				foreach(var item in effectList )
				{
					if( item.rewardType == AppDefine.REWARD_TYPE.EXTRA_RARITY )
					{
						return item;
					}
				}
				// No EXTRA_RARITY entry was found, so list order decides.
				return effectList[0];
			}
			else
			{
				if ( effectList.Count > 0 )
				{
					
				return effectList[0];
				}
				else
				{
				// An empty effect list gives null, so callers must check before use.
				return null;
				}
			}			
		}
	}


	// パネル解放に必要なコスト
	public List<MstGrowthBoardCostData> costList
	{
		get
		{
			if ( _costList == null )
			{
				// costId is used as-is as the lookup key, and the result is kept on the first
				// load.
				_costList = Cache.mst.GetGrowthBoardCost( this.costId );
			}
			return _costList;
		}
	}

	// パネルの解放に必要な項目の情報を取得する
	public List<MstGrowthBoardPanelConditionData> conditionList
	{
		get
		{
			if ( _conditionList == null )
			{
				// Same lazy pattern, keyed by the condition group id.
				_conditionList = Cache.mst.GetGrowthBoardCondition( this.conditionGroupId );
			}
			return _conditionList;
		}
	}
	//--------------------------
	// Get : Set
	//--------------------------

	// 紐づいているボードのID
	public int boardId
	{ get; private set; }

	// 何番目のパネルか
	public int panelIndex
	{ get; private set; }

	// どのパネルが解放済みの状態なのか
	public int lastPanelIndex
	{ get; private set; }

	// ボード内のパネルの送り順
	public int positionIndex
	{ get; private set; }

	// パネルのタイトル名
	public string title
	{ get; private set; }

	// パネルの説明文
	public string description
	{ get; private set; }

	// パネルの報酬グループID
	public int effectGroupId
	{ get; private set; }

	// 解放に必要なコストID
	public int costId
	{ get; private set; }

	// 解放するための条件グループID
	public int conditionGroupId
	{ get; private set; }

	// 必要とされるVMの数
	public int vmNum
	{ get; private set; }

	// パネル報酬
	private List<MstGrowthBoardPanelEffectData> _effectList;
	

	// パネルリリースコスト
	private List<MstGrowthBoardCostData> _costList;

	// パネルの解放条件
	private List<MstGrowthBoardPanelConditionData> _conditionList;

}
