public class OtoTimingSlider : OtoBehavior { }
