/// <summary>
/// Tracks how many times one exchange entry has been used. It is built either from master data with
/// a count of zero, or from server data. The server-data path sets only the id and the count and
/// leaves mstData null. remnant is the master max minus the used count, so a max of 5 with 2 used
/// gives 3. That means mstData must be assigned before remnant is read.
/// </summary>
public class UserExchangeData : BaseUserData
{
    public int exchangeId;
    public int exchangeCount;
    public MstExchangeData mstData;

    // 交換残数の合計
    public int sumRemnant { get; set; }

    public UserExchangeData(MstExchangeData _mstData)
    {
        this.mstData = _mstData;
        this.exchangeId = this.mstData.exchangeId;
        this.exchangeCount = 0;
    }

    public UserExchangeData(AppData appData)
    {
        UpdateData(appData);
    }

    public int remnant
    {
        get
        {
            return this.mstData.max - this.exchangeCount;
        }
    }

    public override void UpdateData(AppData appData)
    {
        appData.GetData("exchange_id", (val) => this.exchangeId = (int)val);
        appData.GetData("exchange_count", (val) => this.exchangeCount = (int)val);
    }

    public override AppData appData
    {
        get
        {
            var result = TreeData.Map;
            return result;
        }
    }
}
