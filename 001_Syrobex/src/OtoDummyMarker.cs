public abstract class OtoDummyMarker : OtoNoteMarker { }
