namespace Syrobex
{
	/// <summary>
	/// 子孫の LinkPrefab が起きたときに知らせを受ける. ここで createCallback を設定すると、生成したオブジェクトを受け取れる.
	/// </summary>
	public interface IAwakeLinkPrefabListener
	{
		void OnAwakeLinkPrefab(LinkPrefab linkPrefab);
	}
}
