public class OtoStage : OtoBehavior { public static OtoStage Instance; }
