using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using DISPLAYNAME = DisplayNameAttribute;

public class CharaFriendshipListView : PrefabBehaviour
{
	[SerializeField]
	[DISPLAYNAME("相手キャラ名")]
	private Text txtName;

	[SerializeField]
	[DISPLAYNAME("友好度表示位置")]
	private Transform parentFriendship;

	private FriendshipView friendshipView;

	public void InitDataListView(UserCharaFriendship own, UserCharaFriendship partner)
	{
		if(own != null)
		{
			var chara = Cache.mst.GetCharaData(own.partnerCharaId);
			txtName.SetLabel(chara.charaName);

			if (null == friendshipView)
			{
				// The load callback may run later, so the first call sets the data from within
				// the callback; the partner's name is still set.
				PrefabBehaviour.Load<FriendshipView>("Prefabs/Common/Parts/FriendshipView", parentFriendship, (_view) =>
					{
						friendshipView = _view;
						friendshipView.SetData(own, partner);
						friendshipView.ViewWillApper();
					});
			}
			// When the view already exists, it is reused and refreshed with the new pair of
			// friendship records.
			else
			{
				friendshipView.SetData(own, partner);
				friendshipView.ViewWillApper();
			}
		}
	}

	public void SetThemeColor(Color col)
	{
		txtName.color = col;
	}
}
