/*
 * Shows a help page that is loaded as an HTML resource. SetData stores the prefix, title and
 * content path. ViewActionPrep requests the file through AccessMonoManager, and LoadSuccess
 * decodes the bytes as UTF-8 and builds the UI, using the prefix plus the content's folder as the
 * base path for relative resources. For gasha help, ParseText first cuts the page down to its meta
 * lines and schedule blocks.
 */
using System;
using System.Text;
using UnityEngine;

public class HelpContentModalController : ModalController
{
    public string strPrefix = string.Empty;
    public string strTitle = string.Empty;
    public string strContent = string.Empty;
    public HTML.UIBuilder uiBuilder;
    public Action<HelpContentModalController> callback;

    public HelpData myData { get; private set; }
    private bool isGasha;

    private string folderPath = string.Empty;

    public void SetData(string _prefix, string _title, string _content, bool isGasha = false)
    {
        strPrefix = _prefix;
        strTitle =_title;
        strContent = _content;
        this.isGasha = isGasha;
    }

    protected override void ViewActionPrep()
    {
        title = strTitle;

        // Without an AccessMonoManager instance no request is made, and the content is never
        // built.
        if(null != ContentsBehaviour<AccessMonoManager>.Instance)
        {
            // Only the first path segment becomes the folder. For example, "a/b.html" gives "a/",
            // and "a/b/c.html" also gives "a/". With no slash, folderPath keeps its previous
            // value, which starts empty.
            string[] strSplit = strContent.Split('/');
            if (strSplit.Length > 1)
            {
                folderPath = strSplit[0] + "/";
            }

            //ファイル取得用のリソースアクセスを作成
            var resourceAccess = new ResourceAccess(DEFINE_FILE.RESOURCE_TYPE.HTML_HELP, strPrefix + strContent, LoadSuccess);
            //アクセスを開始
            ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(resourceAccess);
        }
        base.ViewActionPrep();
    }

    private void LoadSuccess(ResourceAccess access, byte[] data)
    {
        string json = Encoding.UTF8.GetString(data);
        uiBuilder.BuildContents(ParseText(json), strPrefix + folderPath, DEFINE_FILE.RESOURCE_TYPE.HTML_HELP);
    }

    private string ParseText(string html)
    {
        var ret = string.Empty;
        if (isGasha)
        {
            // The method keeps every line containing "<meta ", plus each line from one containing
            // <schedule> through the one containing </schedule>, both included. A "<div>" is
            // opened after the first meta line, and "</div>" is always appended, whether or not a
            // meta line was found.
            var lines = html.Split('\n');
            var sb = new StringBuilder();
            bool bFlag = false;
            bool bDivOpened = false;
            foreach (var line in lines)
            {
                if (line.Contains("<meta "))
                {
                    sb.AppendLine(line);
                    if (!bDivOpened)
                    {
                        sb.AppendLine("<div>");
                        bDivOpened = true;
                    }
                }

                if (line.Contains("<schedule>"))
                {
                    bFlag = true;
                }
                if (bFlag)
                {
                    sb.AppendLine(line);
                }
                if (line.Contains("</schedule>"))
                {
                    bFlag = false;
                }
            }
            sb.AppendLine("</div>");
            ret = sb.ToString();

            AppDebug.Log(ret, "Develop");
        }
        else
        {
            ret = html;
        }
        return ret;
    }
}
