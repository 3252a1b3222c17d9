/*
 * Shared colors and prefab paths for the gasha screens. RollMarkColorData pairs a threshold number
 * with a color, and GashaConstants holds the static tables used by the step gasha list views.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs an integer threshold with the color that goes with it.
/// </summary>
public class RollMarkColorData {
	public int threshold;
	public Color color;
	public RollMarkColorData(int threshold, Color color) {
		this.threshold = threshold;
		this.color = color;
	}
}

public class GashaConstants {
	/// <summary>
	/// There are three entries in ascending threshold order: 1, 6 and 10.
	/// </summary>
	public static readonly List<RollMarkColorData> ROLL_MARK_COLOR = new List<RollMarkColorData>(
		3) {
				new RollMarkColorData(1, new Color32(170, 255, 115, 255)),
				new RollMarkColorData(6, new Color32(255, 197, 80, 255)),
				new RollMarkColorData(10, new Color32(255, 108, 154, 255))
			};

	/// <summary>
	/// リスト表示時の選択中バックカラー
	/// </summary>
	public static readonly Color32 STEP_SELECT_BG_COLOR = new Color32(255, 44, 130, 255);

	/// <summary>
	/// リスト表示時の非選択バックカラー
	/// </summary>
	public static readonly Color32 STEP_DEFAULT_BG_COLOR = new Color32(255, 255, 255, 230);

	/// <summary>
	/// 補填ガシャ表示オブジェクト
	/// </summary>
	public const string STEP_FREE_GASHA_OBJECT = "Prefabs/Gasha/Parts/StepGasha/FreeGashaObject";

	/// <summary>
	/// StepText内のラベル通常カラー
	/// </summary>
	public static readonly Color32 STEP_LABEL_DEFAULT_BG_COLOR = new Color32(247, 233, 60, 255);

	/// <summary>
	/// StepText内のラベル補填カラー
	/// </summary>
	public static readonly Color32 STEP_LABEL_FREE_GASHA_BG_COLOR = new Color32(3, 130, 226, 230);

	/// <summary>
	/// ステップガシャ表示プレハブ
	/// ステップ商品が表示枠数で並べて変える場合の1つ
	/// </summary>
	public const string STEP_LIST_ITEM_SINGLE = "Prefabs/Gasha/Parts/StepGasha/StepListItemView_Single";

	/// <summary>
	/// ステップガシャ表示プレハブ
	/// ステップ商品が表示枠数の2つ分使う場合の1つ
	/// </summary>
	public const string STEP_LIST_ITEM_DOUBLE = "Prefabs/Gasha/Parts/StepGasha/StepListItemView_Double";

	/// <summary>
	/// ステップガシャ表示プレハブ
	/// ステップ一覧の一番最後のみ表示するプレハブ
	/// </summary>
	public const string STEP_LIST_ITEM_SPECIAL = "Prefabs/Gasha/Parts/StepGasha/StepListItemView_Special";
}
