/*
 * An immutable record of the love, power and cool bonuses that one character gets at one rank,
 * with helpers that format them for display.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaRankBonusData {
    public CharaRankBonusData(int id, int rank, int love, int power, int cool)
    {
        this.charaId = id;
        this.charaRank = rank;
        this.plusLove = love;
        this.plusPower = power;
        this.plusCool = cool;
    }

    public int charaId { get; private set; }
    public int charaRank { get; private set; }

    public int plusLove { get; private set; }
    public int plusPower { get; private set; }
    public int plusCool { get; private set; }

    public string GetStatusStr(int pt)
    {
        // The number is formatted through the Talent text entry 1903. A "+" is added only when pt
        // is 0 or more, so 0 shows as "+" plus the text.
        string msg = AppTextData.GetText("Talent", 1903, pt);
        if (pt >= 0) msg = "+" + msg;
        return msg;
    }

    public string rank
    {
        get
        {
            return "ランク "+this.charaRank.ToString();
        }
    }

}
