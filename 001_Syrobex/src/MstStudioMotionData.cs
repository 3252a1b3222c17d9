/*
 * Links a studio motion item to a character and a costume. The constructor reads the row, looks up
 * the motion data by item id and sorts the record into a release type. GetMatchPoint scores how
 * well the motion fits a given costume.
 */
using UnityEngine;

public class MstStudioMotionData
{
	#region enum
	public enum RELEASE_TYPE{
		DEFAULT = 0,
		COSTUME,
		CONDITIONAL,
	}
	#endregion

	public int charaId;
	public int costumeId;
	public int motionItemId;
	public bool isDefault;
	public MstMotionData motionData;
	public RELEASE_TYPE releaseType;
	
	string _fileName;
	
	#region Properties
	public MstItemData motionItem{
		get{
			return Cache.mst.GetItemData(motionItemId);
		}
	}
	public int motionId{
		get{
			// Returns 0 when no motion data was found for motionItemId.
			return motionData != null ? motionData.motionId : 0;
		}
	}
	public int orderNo{get; private set;}
	public bool isNormalMotion{
		get{
			return releaseType == RELEASE_TYPE.DEFAULT;
		}
	}
	public bool isCostumeMotion{
		get{
			return releaseType == RELEASE_TYPE.COSTUME;
		}
	}
	public bool isConditional{
		get{
			return releaseType == RELEASE_TYPE.CONDITIONAL;
		}
	}

	public string iconFileName{
		get{
			return motionData != null ? motionData.iconFileName : null;
		}
	}

    #endregion
    public MstStudioMotionData (AppData appData) {
		charaId = (int)appData["chara_id"];
		costumeId = (int)appData["costume_item_id"];
		motionItemId = (int)appData["motion_item_id"];
		isDefault = ((int)appData["is_default"] == 1);
		motionData = Cache.mst.GetMotionDataByItemId(motionItemId);
		orderNo = (int)appData["order_no"];
		// 通常モーション、コスチュームモーション、特殊モーションのチェック
		if(!isDefault){
			releaseType = RELEASE_TYPE.CONDITIONAL;
		}
		else if(charaId > 0 && costumeId <= 0){
			releaseType = RELEASE_TYPE.CONDITIONAL;
		}
		else if(charaId <= 0 && costumeId <= 0){
			releaseType = RELEASE_TYPE.DEFAULT;
		}
		else{
			releaseType = RELEASE_TYPE.COSTUME;
		}
	}
	// モーションマッチング確認（0:一致しない、1:通常モーション、2:コスチュームモーション）
	public int GetMatchPoint(MstCostumeData costume){
		if(charaId == 0){
			return 1;
		}
		else if(costumeId == 0){
			if(costume.charaId == charaId){
				return 1;
			}
		}
		else{
			if(costume.charaId == charaId && costume.costumeId == costumeId){
				return 2;
			}
		}
		return 0;
	}
	
}
