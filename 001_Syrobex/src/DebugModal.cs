/*
 * Modal that shows a title and body text and, when closed, runs an optional callback and destroys
 * itself. One InitModal overload takes ready-made text, and the other composes a report from note
 * counts and colour rates. Both call scaleTo.SetScaleTo(1) and store the callback for OnPushClose.
 */
using UnityEngine;
using System;


public class DebugModal : MonoBehaviour
{
    public OtoScaleTo scaleTo;
    public UILabel labelTitle;
    public UILabel labelText;

    private Action callback;

    public void InitModal(string title, string text, Action callback)
    {
        AppDebug.Log("InitModal", "Develop");
        labelTitle.text = title;
        labelText.text = text;
        this.callback = callback;
        this.scaleTo.SetScaleTo(1);
    }
    
    public void InitModal(string title,  Action callback, int numNormalNote = 0, int numFlickNote = 0, int numLongNote = 0, int numLongFlick = 0,  int numSlideNote = 0, int numSlideTurn = 0 ,int sameNoteAll = 0, int sameNoteNN = 0, int sameNoteNS = 0, int sameNoteNF = 0, int redRate = 0, int greenRate = 0, int blueRate = 0)
    {
        const string format = "{0}";
        // Long, slide and long-flick notes count twice in the marker total, so normal 10, flick 2,
        // long 3, long-flick 1 and slide 4 give 10+2+6+2+8 = 28. Long-flick also adds to both the
        // long and the flick lines. In the score section long-flick counts once, so the same input
        // gives 10+6+1+8 = 25. The format "{0}" only turns each sum into its string form, and the
        // colour lines print red, blue, then green.
        string text = "---------指譜チェック用-------------" +
                            "\nマーカー総数:      " + string.Format(format, (numNormalNote + numFlickNote + numLongNote * 2 + numLongFlick * 2 + numSlideNote * 2)) +
                            "\n通常マーカー:      " + string.Format(format,numNormalNote) +
                            "\nロングマーカー:    " + string.Format(format,numLongNote + numLongFlick) +
                            "\nスライド:" +
                            "\n  総数:             " + string.Format(format,numSlideNote) +
                            "\n  曲がり角:       " + string.Format(format, numSlideTurn) +
                            "\nフリック:         " + string.Format(format,(numFlickNote + numLongFlick)) +
                            "\n同時押し:" +
                            "\n   NN:           " + string.Format(format, sameNoteNN) +
                            "\n   NS:           " + string.Format(format, sameNoteNS) +
                            "\n   NF:           " + string.Format(format, sameNoteNF) +
                            "\n  ALL:          " + string.Format(format,sameNoteAll) +
                            "\n\n\n---------得点チェック用-------------"+
                            "\n通常ポイント:" + string.Format(format,numNormalNote + numLongNote * 2 + numLongFlick + numSlideNote * 2) +
                            "\nフリック:" + string.Format(format,numFlickNote + numLongFlick) +
                            "\nスライド角:" + string.Format(format,numSlideTurn) + 
                            "\n\n---------属性比率-----------"+
                            "\n赤:" + redRate + "\n青:" + blueRate + "\n緑:" + greenRate;

        labelTitle.text = title;
        labelText.text = text;
        this.scaleTo.SetScaleTo(1);
        this.callback = callback;
    }
    
    public void OnPushClose()
    {
        // The callback runs before Destroy, while the modal still exists; a null callback is
        // skipped.
        if(callback != null) {
			callback();
		}
		Destroy(this.gameObject);
    }
}
