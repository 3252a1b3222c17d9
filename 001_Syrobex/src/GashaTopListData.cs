/*
 * Holds the client model of one gasha built from AppData. It keeps per-step roll tables that map
 * roll counts to payment ids, per-step drawing tables of rarity and card probabilities, and
 * per-roll-count records that decide whether a special eject mark is shown. The GashaData
 * constructor reads the step fields, builds and sorts the roll tables, and derives maxRollCount
 * from them. Only then does it build each DrawingInfo, which reads maxRollCount and its step's
 * roll table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class GashaRarityValueData
{
    public string name;
    public string rarity;
    public string prob;

    /// <summary>
    /// Builds display strings for one card: the character name plus text built from the item name,
    /// a star rarity string, and the probability with three decimals and a percent sign, e.g. 2.5
    /// becomes "2.500%". Each master lookup is dereferenced, so the item id must exist in the item,
    /// card and character masters.
    /// </summary>
    public GashaRarityValueData(int itemId, float prob)
    {
        MstItemData mstItem = Cache.mst.GetItemData(itemId);
        MstCardData mstCard = Cache.mst.GetCardData(itemId);
        MstCharaData mstChara = Cache.mst.GetCharaData(mstCard.charactorId);

        rarity = GetRarity(mstItem);
        name = mstChara.charaName + " " + string.Format(AppTextData.GetText("Common", 1004, mstItem.itemName));
        this.prob = string.Format("{0}%", prob.ToString("0.000"));
    }

    /// <summary>
    /// Only rarities 1 to 4 are drawn; others are logged and give an empty string. Example: rareId
    /// 3 gives three filled stars, one empty star, then (★3).
    /// </summary>
    private string GetRarity(MstItemData mst)
    {
        if (mst.rareId < 1 || mst.rareId > 4)
        {
            AppDebug.Log("存在しないレアリティです", "Develop");
            return string.Empty;
        }

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < mst.rareId; i++)
        {
            sb.Append("★");
        }

        for (int i = 4 - mst.rareId; i > 0; i--)
        {
            sb.Append("☆");
        }
        sb.Append(string.Format("(★{0})", mst.rareId));
        return sb.ToString();
    }
}

/// <summary>
/// Summary for one roll count of the rarity range seen across multi-roll entries. Starting values
/// of max 0 and min 100 let the first SetRollData call overwrite both.
/// </summary>
public class GashaSpecialEjectData 
{
    public int rollCount;
    public int maxRarity;
    public int minRarity;
    public int ejectCount;

    public GashaSpecialEjectData(int roll)
    {
        rollCount = roll;
        maxRarity = 0;
        minRarity = 100;
        ejectCount = 0;
    }

    public bool isHavingMoreHighRarity {
        get
        {
            // Stays false for a record with no data, since 0 is not greater than 100.
            return maxRarity > minRarity;
        }
    }

    public bool isDisplaySpecialEject {
        get 
        {
            // Needs at least one entry whose lowest rarity is 3 or more, and the lowest rarity
            // across all entries at 3 or more too; an empty record shows nothing.
            return ejectCount > 0 && minRarity >= 3;
        }
    }

    /// <summary>
    /// Widens the running range with one entry's max and min rarity, and counts the entry when its
    /// minimum is 3 or more. Example: (4, 3) then (4, 2) leaves max 4, min 2, ejectCount 1, so
    /// isDisplaySpecialEject is false while isHavingMoreHighRarity is true.
    /// </summary>
    public void SetRollData(int targetRoll, int _maxRare, int _minRare)
    {
        if (maxRarity < _maxRare)
        {
            maxRarity = _maxRare;
        }

        if (minRarity > _minRare)
        {
            minRarity = _minRare;
        }

        if (_minRare >= 3)
        {
            ejectCount++;
        }
    }

    public override string ToString()
    {
        return string.Format("rollCount={0}, maxRare={1}, minRare={2}, ejectCnt={3}", rollCount, maxRarity, minRarity, ejectCount);
    }
}

public class GashaData
{
    
    /// <summary>
    /// Default data with one empty roll step and one empty drawing step, so the index stepNum - 1
    /// with stepNum 1 resolves to position 0.
    /// </summary>
    public GashaData() 
    {
        stepNum = 1;
        pickupCardIds = new List<int>();
        drawingInfoTable = new List<DrawingInfo>(1);
        drawingInfoTable.Add(new DrawingInfo());
        rollInfoTable = new List<RollInfo>(1);
        rollInfoTable.Add(new RollInfo());
    }

    public GashaData(AppData appData)
    {
        // Read first because the step count lookup below is keyed by gashaId.
        if (appData.ContainsKey("gacha_id"))
        {
            UpdateGashaId((int)appData["gacha_id"]);
        }

        pickupCardIds = new List<int>();
        if (appData.ContainsKey("pickup_card_ids"))
        {
            foreach (AppData d in appData["pickup_card_ids"].getArray)
            {
                pickupCardIds.Add((int)d);
            }
        }

        // Any one of step_no, round_count or play_count marks a step gasha.
        isStepGasha = false;
        stepNum = 1;
        if (appData.ContainsKey("step_no"))
        {
            stepNum = (int)appData["step_no"];
            isStepGasha = true;
        }

        if (appData.ContainsKey("round_count"))
        {
            roundCount = (int)appData["round_count"];
            isStepGasha = true;
        }

        if (appData.ContainsKey("play_count"))
        {
            playCount = (int)appData["play_count"];
            isStepGasha = true;
        }

        // Used only as the initial list capacity.
        int gashaStepNum = isStepGasha ? Cache.mst.gashaStepUpStep[gashaId].Count : 1;
        drawingInfoTable = new List<DrawingInfo>(gashaStepNum);
        rollInfoTable = new List<RollInfo>(gashaStepNum);


        if (appData.ContainsKey("gacha_step_roll_info"))
        {
            foreach (AppData d in appData["gacha_step_roll_info"].getArray)
            {
                rollInfoTable.Add(new RollInfo(d, (int)d["step_no"]));
            }
            // Sorted by step number so that position stepNum - 1 follows step order when steps
            // start at 1.
            rollInfoTable.Sort((RollInfo a, RollInfo b) => a.stepNo - b.stepNo);
        }
        else if (appData.ContainsKey("gacha_roll_info"))
        {
            // A plain gasha gets a single roll table with step number 0.
            rollInfoTable.Add(new RollInfo(appData, 0));
        }

        foreach (RollInfo info in rollInfoTable)
        {
            // Any step with a 10-roll option makes maxRollCount 10; otherwise it becomes 6, even
            // for a step without a 6-roll entry. Example: steps {1, 10} and {1, 6} give 10.
            int stepRollCount = info.rollInfo.ContainsKey(10) ? 10 : 6;
            if (stepRollCount > maxRollCount)
            {
                maxRollCount = stepRollCount;
            }
        }

        if (appData.ContainsKey("gacha_step_drawing_info"))
        {
            foreach (AppData d in appData["gacha_step_drawing_info"].getArray)
            {
                int stepNo = (int)d["step_no"];

                RollInfo roll = null;
                // A drawing step with no matching roll step leaves roll null, and an empty roll table
                // is used instead.
                for (int i = 0, iMax = rollInfoTable.Count; i < iMax; i++)
                {
                    if (rollInfoTable[i].stepNo == stepNo)
                    {
                        roll = rollInfoTable[i];
                        break;
                    }
                }

                // Passing this lets DrawingInfo read maxRollCount and gashaId, which are already
                // set at this point.
                drawingInfoTable.Add(new DrawingInfo(this, roll ?? new RollInfo(), d, stepNo));
            }
            drawingInfoTable.Sort((DrawingInfo a, DrawingInfo b) => a.stepNo - b.stepNo);
        }
        else if (appData.ContainsKey("gacha_drawing_info"))
        {
            // The plain drawing info pairs with the first roll table.
            drawingInfoTable.Add(new DrawingInfo(this, rollInfoTable[0], appData, 0));
        }
		
		// Same create-or-update step against the user point cache as in GashaTopApiData.
		if (appData.ContainsKey("gacha_point")) 
		{
            int pointId = (int)appData["gacha_point"]["gacha_point_id"];
            UserGashaPointData point = Cache.user.GetGashaPointData(pointId);
		    
            if(point == null)
		    {
                point = new UserGashaPointData(appData["gacha_point"]);
                Cache.user.userGashaPoint.Add(pointId, point);
		    }
            else
            {
                point.UpdateData(appData["gacha_point"]);
            }

		}

    }

    public int gashaId { get; protected set; }
    public List<int> pickupCardIds { get; protected set; }
    public int maxRollCount { get; protected set; }

    public bool isStepGasha { get; protected set; }
    public int stepNum { get; protected set; }
    public int roundCount { get; protected set; }
    public int playCount { get; protected set; }

    public List<RollInfo> rollInfoTable;
    private List<DrawingInfo> drawingInfoTable;

    /// <summary>
    /// All step accessors share this rule: -1 means the current step, and step is a zero-based
    /// position one less than the step number.
    /// </summary>
    public DrawingInfo GetDrawingInfo(int step = -1)
    {
        if (step == -1)
        {
            step = stepNum - 1;
        }

        return drawingInfoTable[step];
    }

    public Dictionary<int, int> GetRollInfo(int step = -1)
    {
        if (step == -1)
        {
            step = stepNum - 1;
        }

        return rollInfoTable[step].rollInfo;
    }

    public int GetRollPaymentId(int roll, int step = -1)
    {

        if (step == -1)
        {
            step = stepNum - 1;
        }

        // Returns 0 when the roll count has no payment in that step.
        return rollInfoTable[step].rollInfo.ContainsKey(roll) ? rollInfoTable[step].rollInfo[roll] : 0;
    }

    public void UpdateGashaId(int gashaId)
    {
        this.gashaId = gashaId;
    }

    public GashaSpecialEjectData GetShowingRarityMark(int disprollCount, int step = -1)
    {
        if (step == -1)
        {
            step = stepNum - 1;
        }

        if (drawingInfoTable[step].specialEjectData.ContainsKey(disprollCount))
        {
            return drawingInfoTable[step].specialEjectData[disprollCount];
        }
        // A fresh record is returned for unknown roll counts; its isDisplaySpecialEject is false.
        return new GashaSpecialEjectData(disprollCount);
    }

    public void AddRollInformation(int roll, int paymentId, int step = -1)
    {
        if (step == -1)
        {
            step = stepNum - 1;
        }

        rollInfoTable[step].AddRollInformation(roll, paymentId);
    }

    public void ClearRollInformation(int step = -1)
    {
        if (step == -1)
        {
            step = stepNum - 1;
        }

        rollInfoTable[step].ClearRollInformation();
    }
    
    /// <summary>
    /// Maps roll count to payment id for one step.
    /// </summary>
    public class RollInfo
    {
        public RollInfo()
        {
            stepNo = 0;
            rollInfo = new Dictionary<int, int>();
        }

        public RollInfo(int _count, int _needStone)
        {
            stepNo = 0;
            Dictionary<int, int> table = new Dictionary<int, int>();
            table.Add(_count, _needStone);
            rollInfo = table;
        }

        public RollInfo(AppData _appData, int _stepNo)
        {
            stepNo = _stepNo;
            rollInfo = new Dictionary<int, int>();
            // A roll count listed twice keeps the later payment id.
            foreach (AppData k in _appData["gacha_roll_info"].getArray)
            {
                int _roll = (int)k["roll_count"];
                rollInfo[_roll] = (int)k["payment_id"];
            }
        }
        public int stepNo { get; protected set; }
        public Dictionary<int, int> rollInfo { get; protected set; }

        public void ClearRollInformation()
        {
            rollInfo.Clear(); 
        }

        /// <summary>
        /// Inserts or replaces, so it never throws on an existing roll count.
        /// </summary>
        public void AddRollInformation(int _roll, int _paymentId)
        {
            if (rollInfo.ContainsKey(_roll))
            {
                rollInfo[_roll] = _paymentId;
            }
            else
            {
                rollInfo.Add(_roll, _paymentId);    
            }
        }
    }

    /// <summary>
    /// Probability tables for one step, split into an n pair and an s pair by roll count, plus the
    /// special eject records keyed by roll count.
    /// </summary>
    public class DrawingInfo
    {
        public DrawingInfo()
        {
            stepNo = 0;
            nRarityTable = new Dictionary<int, float>();
            nCardTable = new List<GashaRarityValueData>();
            sRarityTable = new Dictionary<int, float>();
            sCardTable = new List<GashaRarityValueData>();
            specialEjectData = new Dictionary<int, GashaSpecialEjectData>();
        }

        public DrawingInfo(GashaData _parent, RollInfo _rollInfo, AppData _appData, int _stepNo)
        {
            stepNo = _stepNo;

            // Divisor that turns the integer probabilities of the data into floats; if it were
            // 100, a stored 350 would become 3.5.
            float devide = Cache.mst.GashaProbDevide;

            specialEjectData = new Dictionary<int, GashaSpecialEjectData>();
            foreach (KeyValuePair<int, int> roll in _rollInfo.rollInfo)
            {
                // The record is seeded with the roll count in its rollCount field.
                specialEjectData[roll.Key] = new GashaSpecialEjectData(roll.Key);
            }
            

            // Each entry describes one roll count, read from roll_number and taken as 0 when
            // missing.
            foreach (AppData data in _appData["gacha_drawing_info"].getArray)
            {
                Dictionary<int, float> rarityTable = new Dictionary<int, float>();
                List<GashaRarityValueData> cardTable = new List<GashaRarityValueData>();

                int rollCount = data.ContainsKey("roll_number") ? (int)data["roll_number"] : 0;

                if (data.ContainsKey("rarity_table"))
                {
                    int maxRarity = 0;
                    int minRarity = 100;

                    foreach (KeyValuePair<object, object> appData in data["rarity_table"])
                    {
                        int rarity = int.Parse((string)appData.Key);
                        int probability = (int)((AppData)appData.Value);
                        rarityTable[rarity] = probability / devide;

                        if (minRarity > rarity)
                        {
                            minRarity = rarity;
                        }

                        if (maxRarity < rarity)
                        {
                            maxRarity = rarity;
                        }
                    }

                    // Single-roll entries are ignored here. Multi-roll entries feed the record for
                    // the gasha's maxRollCount rather than their own roll count, so a 6-roll entry
                    // in a 10-roll gasha updates the 10 record. Without that record an error is
                    // logged.
                    if (rollCount > 1)
                    {
                        if (specialEjectData.ContainsKey(_parent.maxRollCount))
                        {
                            specialEjectData[_parent.maxRollCount].SetRollData(rollCount, maxRarity, minRarity);
                        }
                        else
                        {
                            AppDebug.LogError("ロールカウントの情報がありません。" + _parent.gashaId + ":" + _parent.maxRollCount, "Develop");
                        }
                    }
                }

                if (data.ContainsKey("card_table"))
                {
                    SortedDictionary<int, GashaRarityValueData> dic1 = new SortedDictionary<int, GashaRarityValueData>();
                    SortedDictionary<int, GashaRarityValueData> dic2 = new SortedDictionary<int, GashaRarityValueData>();
                    SortedDictionary<int, GashaRarityValueData> dic3 = new SortedDictionary<int, GashaRarityValueData>();
                    SortedDictionary<int, GashaRarityValueData> dic4 = new SortedDictionary<int, GashaRarityValueData>();

                    // Cards are grouped by rarity 1 to 4 in dictionaries sorted by card id. Cards
                    // with another rarity or missing master rows are dropped, and a card id
                    // repeated within one rarity makes Add throw.
                    foreach (KeyValuePair<object, object> appData in data["card_table"])
                    {
                        int itemId = int.Parse((string)appData.Key);
                        int probability = (int)((AppData)appData.Value);
                        float prob = probability / devide;
                        MstItemData itemData = Cache.mst.GetItemData(itemId);
                        MstCardData cardData = Cache.mst.GetCardData(itemId);

                        if (itemData != null && cardData != null)
                        {
                            GashaRarityValueData valueData = new GashaRarityValueData(itemId, prob);
                            switch (itemData.rareId)
                            {
                                case 1:
                                    dic1.Add(cardData.cardId, valueData);
                                    break;
                                case 2:
                                    dic2.Add(cardData.cardId, valueData);
                                    break;
                                case 3:
                                    dic3.Add(cardData.cardId, valueData);
                                    break;
                                case 4:
                                    dic4.Add(cardData.cardId, valueData);
                                    break;
                            }
                        }
                    }

                    // Final order: rarity 4 down to 1, with ascending card id within each rarity.
                    cardTable.AddRange(dic4.Values);
                    cardTable.AddRange(dic3.Values);
                    cardTable.AddRange(dic2.Values);
                    cardTable.AddRange(dic1.Values);
                }

                if (rollCount > 0)
                {
                    // Single rolls go to the n tables and 10 rolls to the s tables; a 6 roll goes
                    // to s only when 6 is the gasha's largest roll count, otherwise to n. Other
                    // counts are skipped, and a later entry of the same kind replaces an earlier
                    // one.
                    if (rollCount == 1 || (rollCount == 6 && _parent.maxRollCount != 6))
                    {
                        nRarityTable = rarityTable;
                        nCardTable = cardTable;
                    }
                    else if (rollCount == 10 || (rollCount == 6 && _parent.maxRollCount == 6))
                    {
                        sRarityTable = rarityTable;
                        sCardTable = cardTable;
                    }
                }
            }
        }
        public int stepNo { get; protected set; }
        public Dictionary<int, float> nRarityTable { get; protected set; }
        public List<GashaRarityValueData> nCardTable { get; protected set; }
        public Dictionary<int, float> sRarityTable { get; protected set; }
        public List<GashaRarityValueData> sCardTable { get; protected set; }
        public Dictionary<int, GashaSpecialEjectData> specialEjectData { get; private set; }
    }
}
