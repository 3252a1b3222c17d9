public abstract class OtoJumpingMarker : OtoPinpointNoteMarker { }
