/*
 * Declares a class with one method, SaveData, which receives an ActionData and has an empty body.
 */
using Studio;

public class StudioCharaMemory
{
    public void SaveData(ActionData actData)
    {

    }
}
