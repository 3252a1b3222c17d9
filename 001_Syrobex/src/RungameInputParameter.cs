/// <summary>
/// Holds one input line number. Initialize and Reset both set it to 0, and SetInputLine overwrites
/// it with any value. Also declares the IDLE, PRESS and HOLD states.
/// </summary>
public class RungameInputParameter
{
    public enum InputStatus
    {
        IDLE = 0,
        PRESS,
        HOLD
    }

    public int InputLine { get; private set; }

    public void Initialize()
    {
        InputLine = 0;
    }

    public void SetInputLine(int line)
    {
        InputLine = line;
    }

    public void Reset()
    {
        Initialize();
    }
}
