public class OtoDispResultChain : OtoBehavior { }
