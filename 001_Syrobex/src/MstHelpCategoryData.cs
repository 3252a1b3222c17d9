/// <summary>
/// Help category row. The constructor copies category_id, name and order_no into properties once,
/// and the raw AppData stays available.
/// </summary>
public class MstHelpCategoryData 
{
    public MstHelpCategoryData( AppData data)
    {
        this.appData = data;
        this.categoryId = (int) this.appData["category_id"];
        this.name = (string) this.appData["name"];
        this.orderNo = (int)this.appData["order_no"];
    }


    public AppData appData
    {
        get;
        protected set;
    }

    //ID
    public int categoryId
    {
        get; private set;
    }

    //カテゴリー名
    public string name
    {
        get; private set;
    }

    //order_no
    public int orderNo
    {
        get; private set;
    }

}
