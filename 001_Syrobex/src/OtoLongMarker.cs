public abstract class OtoLongMarker : OtoSpanningNoteMarker { }
