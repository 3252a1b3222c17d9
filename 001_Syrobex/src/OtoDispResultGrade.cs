public class OtoDispResultGrade : OtoBehavior { }
