/// <summary>
/// A flag that starts as doing; End turns it off and Start turns it back on.
/// </summary>
public class CoroutineChecker
{
    public bool isDoing { get; private set; }

    public CoroutineChecker()
    {
        isDoing = true;
    }

    public void Start()
    {
        isDoing = true;
    }

    public void End()
    {
        isDoing = false;
    }
}
