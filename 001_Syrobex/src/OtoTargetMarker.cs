public class OtoTargetMarker : OtoBehavior { }
