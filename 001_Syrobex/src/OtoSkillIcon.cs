public class OtoSkillIcon : OtoBehavior { }
