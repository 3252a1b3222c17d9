/// <summary>
/// Help content row. The constructor copies content_id, title_id, name, resource and order_no once,
/// so later reads do not touch the AppData. title_id is the same column MstHelpTitleData reads as
/// its own id.
/// </summary>
public class MstHelpContentData
{
    public MstHelpContentData( AppData data)
    {
        this.appData = data;
        this.content_id = (int) this.appData["content_id"];
        this.titleId = (int) this.appData["title_id"];
        this.name = (string) this.appData["name"];
        this.resource = (string) this.appData["resource"];
        this.orderNo = (int)this.appData["order_no"];
    }

    public AppData appData
    {
        get;
        protected set;
    }

    //ID
    public int content_id
    {
        get;
        private set;
    }

    public int titleId
    {
        get;
        private set;
    }

    public string name
    {
        get;
        private set;
    }

    public string resource
    {
        get;
        private set;
    }

    public int orderNo
    {
        get;
        private set;
    }
}
