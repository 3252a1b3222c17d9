/*
 * Draws one note as a marker on a beat grid. InitCheckMarker places and sizes the sprite from the
 * note's sample span and the tempo, colours it by length and jump type, and hides the jump line.
 * SetJumpEvent then draws a line to another marker.
 */
using UnityEngine;

public class OtoEventCheckMarker : OtoBehavior {

    public OtoNoteEvent note { get; private set; }

    public UISprite mySprite;
    public UIWidget lineSprite;

    public SpriteLineMaker lineDrower;

    public float cellBaseHeight = 18;

    public Color normalMarkerColor = Color.white;
    public Color longMarkerColor = Color.green;

    public Color jumpLineColor = Color.blue;
    public Color longJumpLineColor = Color.red;

    public string strMainSpriteName = "round_square";
    public string strJumpSpriteName = "waku";

    float cellHeightRate;

    public void InitCheckMarker(OtoNoteEvent note, OtoTempo tempo, float cellHeightRate, System.Action<OtoEventCheckMarker> action)
    {
        this.cellHeightRate = cellHeightRate;
        this.note = note;

        // Position is measured in beats. A note starting at sample 48000 with 24000 samples per
        // beat sits 2 beats up, so a cellHeightRate of 100 puts it at y 200.
        var localPositionY = (this.note.Spans.From / (float)(tempo.SamplesPerBeat));

        this.transform.localPosition = new Vector3(0, localPositionY * cellHeightRate);

        // A zero-length note gets markerHeight 0, so its sprite height is only cellBaseHeight and
        // it takes the normal colour. The int cast drops fractions.
        var markerHeight = ((this.note.Spans.To - this.note.Spans.From) * this.cellHeightRate) / (float)tempo.SamplesPerBeat;
        
        this.mySprite.height =(int)(markerHeight + this.cellBaseHeight);

        var isLong = markerHeight > 0;
        this.mySprite.color = (isLong) ? this.longMarkerColor : this.normalMarkerColor;

        if(this.note is OtoTapJumpNoteEvent)
        {
            this.mySprite.spriteName = this.strJumpSpriteName;

            var jump = this.note as OtoTapJumpNoteEvent;

            if(null != this.lineSprite)
                this.lineSprite.color = Mathf.Abs(jump.diffLine) >= 2 ? this.longJumpLineColor : this.jumpLineColor;
        }
        else
        {
            this.mySprite.spriteName = this.strMainSpriteName;
        }

        if (null != this.lineDrower)
        {
            this.lineDrower.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both world positions are copied at call time, so both markers must already be placed by
    /// InitCheckMarker. Later moves are not followed.
    /// </summary>
    public void SetJumpEvent(OtoEventCheckMarker jumpFromMarker)
    {
        if (null != this.lineDrower)
        {
            this.lineDrower.gameObject.SetActive(true);

            this.lineDrower.startPosition = this.gameObject.transform.position;
            this.lineDrower.endPosition = jumpFromMarker.transform.position;
            
            this.lineDrower.UpdateDraw();
        }
    }
}
