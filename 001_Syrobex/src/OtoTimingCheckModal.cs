public class OtoTimingCheckModal : OtoBehavior { }
