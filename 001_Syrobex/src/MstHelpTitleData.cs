/// <summary>
/// Help title row copied in the constructor: title_id, category_id, name and order_no. category_id
/// is the column MstHelpCategoryData reads as its own id, and the raw AppData stays available.
/// </summary>
public class MstHelpTitleData 
{
    public MstHelpTitleData(AppData data)
    {
        this.appData = data;
        this.titleId = (int) this.appData["title_id"];
        this.categoryId = (int) this.appData["category_id"];
        this.name = (string) this.appData["name"];
        this.orderNo = (int)this.appData["order_no"];
    }

    public AppData appData
    {
        get;
        protected set;
    }

    public int titleId
    {
        get;
        private set;
    }

    public int categoryId
    {
        get;
        private set;
    }

    public string name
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
