/*
 * Downloads a zip resource once and unpacks it under the temporary data folder, storing each
 * extracted file encrypted. Deployment first asks the local KVS whether this zip was already
 * unpacked; if not, it writes the download to a temp file, streams each entry into a plaintext
 * staging folder, encrypts it into the export folder and removes the plaintext copy. After the
 * last entry the zip is marked saved so later accesses skip extraction, and the downloaded file is
 * deleted either way.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class ZipAccess : ResourceAccess {
	private string exportPath;
	private bool startedUnzip;
	
	public ZipAccess(string fileName, System.Action<string> accessSuccess, System.Action<Access> giveupCallback) {
		//유니티 데이터 패스로 설정
		exportPath = DEFINE_FILE.TEMP_PATH;
		// ファイルを指定する
		SetPath(DEFINE_FILE.RESOURCE_TYPE.ZIP, fileName, false);
		// The success callback receives the resource's file name rather than the bytes; a null
		// callback is ignored.
		this.resourceAccessSuccess = (access, bytes) => accessSuccess?.Invoke(fileName);
		this.giveupCallback = giveupCallback;
		startedUnzip = false;
	}

	public override string strDisplayStatus {
		get {
			// Shows the unpacking text once extraction has started.
			if(startedUnzip) {
				return "解凍中";
			}
			return base.strDisplayStatus;
		}
	}
	#region OVERRIDE_METHOD

	// 保存済みのzip展開を参照するかどうか
	protected override bool CheckPreLoadData() {
		// 圧縮ファイルが保存データに含まれていない、又は肥大したファイルに含まれていない場合は、通信を挟む
		return Cache.kvsLocal.CheckSavedZipData(fileName);
	}

	/// <summary>
	/// ダウンロードしたファイルをキャッシュ処理しみる
	/// </summary>
	///  
	public override IEnumerator Deployment () {
		bool isContainPreLoad = CheckPreLoadData();

		AppDebug.Log("onsuccess:"+isContainPreLoad, "Develop");
		if (!isContainPreLoad) {
			startedUnzip = true;
			string tempPath = string.Empty;
			string localFileName = System.IO.Path.GetFileName(fileName);
			try {
				
				tempPath = DEFINE_FILE.TEMP_PATH + DEFINE_FILE.RESOURCE_DIRS[resourceType] + "temp/" + localFileName;
				// 作成先が無かったら作る
				UtilFile.MakeDirectory(tempPath);
				// The download is copied to a temp path under the resource type's folder so the
				// zip reader can open it as a file; a failure here deletes the download and ends
				// with an error status.
				File.WriteAllBytes(tempPath, result);
			}catch (System.Exception e) {
				// ダウンロードファイル削除
				AppDebug.Log(e.Message, "File");
				File.Delete(localUrl);
				SetError(Status.ErrorResult, "zipの展開に失敗しました。");
				yield break;
			}
		
			yield return null;
		
			FileStream fs = new FileStream (tempPath, FileMode.Open, FileAccess.Read);
			ICSharpCode.SharpZipLib.Zip.ZipInputStream zis = new ICSharpCode.SharpZipLib.Zip.ZipInputStream (fs);
			yield return null;
			// Each file is written in plain form under exportPath/tmp/, then encrypted to the same
			// relative path under exportPath.
			string zipExportPath = exportPath + "tmp/";
			// The coroutine yields after every eleventh file: nowCnt counts 0 to 10, so the 11th,
			// 22nd and later multiples give up a frame.
			int onceZipCnt = 10;
			int nowCnt = 0;
			for (ICSharpCode.SharpZipLib.Zip.ZipEntry ze = zis.GetNextEntry(); ze != null; ze = zis.GetNextEntry())
			{
				// フォルダだった場合は生成して、スルー
				if(!ze.IsDirectory)
				{
					string _fileName = Path.GetFileName(ze.Name);
					string destDir = Path.Combine(zipExportPath, Path.GetDirectoryName(ze.Name));
					string writeDir = Path.Combine(exportPath, Path.GetDirectoryName(ze.Name));
					// 展開先フォルダの外を指すエントリはスルー
					if(!IsInsideFolder(zipExportPath, Path.Combine(destDir, _fileName)) || !IsInsideFolder(exportPath, Path.Combine(writeDir, _fileName))) {
						continue;
					}
                    Directory.CreateDirectory(destDir);

					// The entry's folder is created before this check, so such folders still
					// appear while the file itself is skipped.
					if(_fileName.Contains(".DS_Store")) {
						continue;
					}
					
					string destPath = Path.Combine(destDir, _fileName);
					FileStream writer = new FileStream(destPath, FileMode.Create, FileAccess.Write);
					
					byte[] buffer = new byte[2048];
					int len;
					// Copies the entry in 2048-byte chunks until Read returns 0 at its end.
					while ((len = zis.Read(buffer, 0, buffer.Length)) > 0) {
						writer.Write(buffer, 0, len);
					}
					
					writer.Close();
					
					// 暗号化してファイルを書き出す
					byte[] writeBytes = UtilSecurity.EncryptionBytes(File.ReadAllBytes(destPath), APP_CONFIG.SECURITY.ENCRYPTOR_TRANSFORM);
					
					string writePath = Path.Combine(writeDir, _fileName);
					UtilFile.MakeDirectory(writePath);
					
					File.WriteAllBytes(writePath, writeBytes);
					File.Delete(destPath);
					
					// 今まで入ったデータが一定値を超えていたら次のフレームに行く
					if(nowCnt >= onceZipCnt) {
						yield return null;
						nowCnt = 0;
					} else {
						nowCnt++;
					}
				}
				else
				{
					// フォルダーはスルー
					string tmpZipPath = Path.Combine(zipExportPath, Path.GetDirectoryName(ze.Name));
					if(!IsInsideFolder(zipExportPath, tmpZipPath)) {
						continue;
					}
					Directory.CreateDirectory(tmpZipPath);
				}
			}
			// 忘れずに
			zis.Close();
			fs.Close();
			// 解凍に成功したので、保存処理終了フラグを立てる
			Cache.kvsLocal.SetSavedZipData(fileName);
			File.Delete(tempPath);
		}
		// The downloaded file is removed whether or not extraction ran.
		File.Delete(localUrl);
		status = Status.Success;
	}
	#endregion

	// パスが指定フォルダ内に収まっているかどうか
	private static bool IsInsideFolder(string baseDir, string path) {
		// Both paths are made absolute and end in a separator before the prefix test, so base
		// "/d/tmp" does not accept "/d/tmp2/x"; an empty baseDir means the current folder.
		string sep = Path.DirectorySeparatorChar.ToString();
		string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
		string full = Path.GetFullPath(path);
		if(!root.EndsWith(sep)) {
			root += sep;
		}
		if(!full.EndsWith(sep)) {
			full += sep;
		}
		return full.StartsWith(root, System.StringComparison.Ordinal);
	}
}
