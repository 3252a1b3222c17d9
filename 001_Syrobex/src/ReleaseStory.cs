/// <summary>
/// Holds one story release entry from server data. Each field is filled through GetData, so a field
/// whose key is absent keeps its default value.
/// </summary>
public class ReleaseStory
{
    public int mainStoryId;
    public bool released;
    public bool received;
    public bool newFlg;

    public ReleaseStory(AppData data)
    {
        data.GetData("main_story_id", (val) => this.mainStoryId = (int)val);
        data.GetData("released", (val) => this.released = (bool)val);
        data.GetData("received", (val) => this.received = (bool)val);
        data.GetData("new_flg", (val) => this.newFlg = (bool)val);
    }
}
