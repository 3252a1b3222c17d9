/*
 * Captures the studio scene as an image by borrowing the current studio panel's root transform.
 * InitCaptureView reparents that root under trnCopyRoot and moves it onto this object's layer so
 * this view's camera renders it, then calls the ready callback. Update counts frames, then calls
 * Capture and returns the root to its saved layer and parent. SetFilePath has to run before
 * capture, because both path properties only return what it stored.
 */
using UnityEngine;

public class CaptureStudioIcon : CaptureView
{
    private string _saveTempFilePath;
    protected override string saveTempFilePath
    {
        get
        {
            return _saveTempFilePath;
        }
    }

    private string _saveTempFileName;
    protected override string saveTempFileName
    {
        get
        {
            return _saveTempFileName;
        }
    }

    [SerializeField]
    private Transform trnCopyRoot;
    private int waitFrame = 2;
    private int nowFrame = 0;
    private int preLayer;
    private Transform trnStudioRoot;
    private Transform trnPreParent;

    public void SetFilePath(string filePath, string fileName)
    {
        _saveTempFilePath = filePath;
        _saveTempFileName = fileName;
    }

    public override void InitCaptureView(System.Action actPrepped)
    {
        var panel = Syrobex.PageManager.GetCurrentPanel<StudioPanelController>();
        if (panel != null && panel.trnStudioRoot != null)
        {
            trnStudioRoot = panel.trnStudioRoot;
            preLayer = trnStudioRoot.gameObject.layer;
            trnPreParent = trnStudioRoot.parent;
            trnStudioRoot.SetParent(trnCopyRoot, false);
            trnStudioRoot.gameObject.SetLayer(this.gameObject.layer);
        }
        if (actPrepped != null)
        {
            actPrepped();
        }
    }

    void Update()
    {
        if (this.isSave == false)
        {
            // With waitFrame 2, the first three Updates raise nowFrame to 3, so Capture runs on
            // the fourth. Capture sets isSave, which stops any later capture and restore.
            if (nowFrame > waitFrame)
            {
                Capture();
                if (trnStudioRoot != null)
                {
                    trnStudioRoot.gameObject.SetLayer(preLayer);
                    trnStudioRoot.SetParent(trnPreParent, false);
                }
            }
            else
            {
                nowFrame++;
            }
        }
    }
}
