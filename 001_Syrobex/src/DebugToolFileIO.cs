/*
 * Reads a file whose path is built by appending the given name to a directory stored in
 * PlayerPrefs, with the application data path as the fallback; writing is left for subclasses to
 * override.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class DebugToolFileIO : MonoBehaviour {

	// 各 Key
	public const string PRFS_KEY_PATH = "SET_FILE_PATH";


	protected virtual void WriteFile( string fileName, string text )
	{
	}
	

	protected virtual void ReadFile( string fileName )
	{
		string path = PlayerPrefs.GetString( PRFS_KEY_PATH, Application.dataPath );
		FileInfo fileInfo = new FileInfo( path + fileName );

		StreamReader readerStream = new StreamReader(fileInfo.OpenRead());

		readerStream.Close();
	}
}
