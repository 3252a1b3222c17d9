// Stand-in for the game's file server, the rhythm game's part: the charts (the JSON note form that
// JsonAccess reads: tempo map and events) of the start's data set. PublishCharts(folder) serves each
// <notes_resource>.json of the folder (m_live's notes_resource: "music001_normal") as
// music_json/<notes_resource>, the file MusicInterfaceGetMusic asks for, encrypted with Encrypt under
// the name FileName gives, as PublishMasterData serves the master tables.
using System.IO;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>Serves the charts of a folder (see the file's head).</summary>
		public void PublishCharts(string folder)
		{
			foreach (string file in Directory.GetFiles(folder, "*.json"))
				PublishFile("music_json/" + Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file), true);
		}
	}
}
