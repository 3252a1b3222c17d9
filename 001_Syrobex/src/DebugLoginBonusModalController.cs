/*
 * Debug modal that lists every login bonus id in the master cache as a button and opens that
 * bonus's own modal on tap. Each tap builds LoginBonusApiData for the id and shows its first stamp
 * entry. The data is passed to the opened modal only if it is a LoginBonusModalControllerBase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugLoginBonusModalController : ModalController {

	[SerializeField]
	private DebugLoginBonusView viewPrefab = default;

	[SerializeField]
	private Transform itemRoot = default;
	
	protected override void ViewActionPrep() {
		// モーダル
		var loginBonusIdList = new List<int>(Cache.mst.loginBonus.Keys);
		foreach (var loginBonusId in loginBonusIdList)
		{
			var item = Instantiate<DebugLoginBonusView>(viewPrefab);
			// Passing false keeps the prefab's local layout under itemRoot instead of its world
			// position.
			item.transform.SetParent(itemRoot, false);
			item.SetData(loginBonusId, OnPusheItem);
			item.ViewWillApper();
		}
        base.ViewActionPrep();
    }

	void OnPusheItem(int id)
	{
		var loginBonusApiData = new LoginBonusApiData(id);
		OpenLoginBonus(loginBonusApiData.getStampList[0]);
	}

	private void OpenLoginBonus(LoginBonusApiData.Data logboData)
    {
        var prefabPath = logboData.loginBonusData.GetPrefabPath(true);

        ModalMonoManager.Open(new DisplayOption(prefabPath), true, modal =>
        {
            var modalC = modal as LoginBonusModalControllerBase;
            if (null != modalC)
            {
                modalC.SetData(logboData, null);
            }
        });
    }
}
