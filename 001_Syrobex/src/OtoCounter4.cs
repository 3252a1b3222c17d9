public class OtoCounter4 : OtoBehavior { }
