public abstract class OtoPinpointNoteMarker : OtoNoteMarker { }
