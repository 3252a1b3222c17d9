/*
 * Fills one character group row by setting the group name label, then loading an icon prefab under
 * the root transform for each group member that has master data. An icon is selectable only when
 * the user owns that character. Characters found in the default selection list are registered with
 * the shared number checker as their icons finish loading.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StudioCharaGroupList : PrefabBehaviour {

    [SerializeField] Text txtGroupName;
    [SerializeField] Transform trnCharaRoot;

    public void InitCharaGroup(MstCharaGroupData groupData, List<MstCharaData> defaultSelectCharas, SelectIconNumber.NumberChecker numberChecker) {
        txtGroupName.SetLabel(groupData.groupName);
        var members = Cache.mst.GetCharaGroupMemberByGroup(groupData.groupId);
        foreach (var mem in members) {
            var chara = Cache.mst.GetCharaData(mem.charaId);
            // Members with no character master data are skipped, so no icon is created for them.
            if (chara == null) {
                continue;
            }
            var uChara = Cache.user.GetUserChara(mem.charaId);
            //キャラアイコン生成.
            PrefabBehaviour.Load<StudioCharaIconView>("Prefabs/Studio/Parts/StudioCharaIconView", trnCharaRoot, (StudioCharaIconView _view) => {
                var data = new SelectIconNumber.SelectData(chara);
                data.selectable = uChara != null;
                _view.InitIconView(data, numberChecker.SelectIcon);
                _view.ViewWillApper();
                if (defaultSelectCharas != null && defaultSelectCharas.Contains(chara)) {
                    numberChecker.AddData(_view);
                }
            });
        }
    }
}
