/*
 * Holds one serial code entry, with its id, item id and creation time copied field by field from a
 * response.
 */
using System;

public class GetGashaSerialCodeData : BaseUserData
{
    public int charamideId;

    public string serialCode;

    public int itemId;

    public DateTime createTime;

    public GetGashaSerialCodeData(AppData appData)
    {
        appData.GetData("charamide_id", val => { this.charamideId = (int)val; });
        appData.GetData("serial_code", val => { this.serialCode = (string)val; });
        appData.GetData("item_id", val => { this.itemId = (int)val; });
        // created_at is cast straight to DateTime, unlike DegreeApiData, which parses it from a
        // string.
        appData.GetData("created_at", val => { this.createTime = (DateTime)val; });
    }
}
