// Stand-in for the game's server, the text files' part: PublishTexts(folder) serves each file under
// the folder (terms/terms_of_service.txt, this build's own plain terms, which the title's first
// start, the other menu's terms page and the shop's parent consent read through TextAccess) as
// text/android/<path under the folder>, encrypted with Encrypt under the name FileName gives, as
// PublishMasterData does for the tables.
using System.IO;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>Serves the text files of a folder as text/android/&lt;path&gt; (see the file's head).</summary>
		public void PublishTexts(string folder)
		{
			foreach (string file in Directory.GetFiles(folder, "*.txt", SearchOption.AllDirectories))
				PublishFile("text/android/" + Path.GetRelativePath(folder, file).Replace('\\', '/'), File.ReadAllBytes(file), true);
		}
	}
}
