public abstract class OtoSpanningNoteMarker : OtoNoteMarker { }
