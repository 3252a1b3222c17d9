public abstract class OtoBonusMarker : OtoPinpointNoteMarker { }
