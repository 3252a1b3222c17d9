/*
 * Stages a roll of one or two dice and reports the total. ShakeDice rebuilds the dice through
 * CreateDice and picks faces that add up to the requested value. It keeps the sum in targetNum and
 * the callback in endAction. Each die calls back ShowValue to display the number sprite, and
 * AnimationEnd vanishes the dice and hands targetNum to endAction once.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiceViewController : PrefabBehaviour
{
    [SerializeField] Animator animator;

    [SerializeField] GameObject objDice;

    [SerializeField] Transform trPos1;
    [SerializeField] Transform trPos2;

    [SerializeField] SpriteRenderer spNumber;

    [SerializeField] List<Sprite> texNumberList;

    /// <summary>
    /// 作成したサイコロインスタンス
    /// </summary>
    private DiceController insDice1, insDice2;

    /// <summary>
    /// サイコロの目の合計値
    /// </summary>
    private int targetNum;

    /// <summary>
    /// サイコロの振り終わりアクション
    /// </summary>
    private System.Action<int> endAction = null;

    /// <summary>
    /// デバック表示かどうか
    /// </summary>
    private bool isDebug = false;

    /// <summary>
    /// 生成したサイコロの個数
    /// </summary>
    private int createDiceNum = 1;

    protected override void ViewActionPrep()
    {
        base.ViewActionPrep();
    }

    protected override void ViewActionInstantiate()
    {
        base.ViewActionInstantiate();
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// These debug buttons are drawn only while isDebug is true, and a ShakeDice argument of 0
    /// means a random roll.
    /// </summary>
    private void OnGUI()
    {
        if (!isDebug)
            return;

        if (GUI.Button(new Rect(20f, 10f, 160f, 20f), "1個生成"))
        {
            CreateDice(1);
        }
        if (GUI.Button(new Rect(20f, 40f, 160f, 20f), "2個生成"))
        {
            CreateDice(2);
        }

        if (GUI.Button(new Rect(20f, 80f, 160f, 20f), "振る(1)"))
        {
            ShakeDice(1);
        }
        if (GUI.Button(new Rect(20f, 110f, 160f, 20f), "振る(2)"))
        {
            ShakeDice(2);
        }
        if (GUI.Button(new Rect(20f, 140f, 160f, 20f), "振る(3)"))
        {
            ShakeDice(3);
        }
        if (GUI.Button(new Rect(20f, 170f, 160f, 20f), "振る(ランダム)"))
        {
            ShakeDice(0);
        }
    }

    /// <summary>
    /// A num of 0 means random, and a negative num or more than two dice returns at once. num 1
    /// always uses one die. Two dice are built when num is above 3 or diceNum above 1, so num 3
    /// with the default diceNum gives one die showing 3.
    /// </summary>
    public void ShakeDice(int num, int diceNum = 1, System.Action<int> callback = null)
    {
        //負数は例外
        if (num < 0 || 2 < diceNum)
            return;

        //1個のサイコロは1個限定
        if (1 == num && 1 < diceNum)
            diceNum = 1;

        //生成個数の訂正
        if (num > 3 || 1 < diceNum)
            CreateDice(2);
        else
            CreateDice(1);

        //数値を設定
        if (createDiceNum == 1)
        {
            // Random.Range(1, 4) excludes 4, so a random single roll gives 1 to 3, and two random
            // dice total 2 to 6.
            if (num == 0)
                targetNum = Random.Range(1, 4);
            else
                targetNum = num;
            insDice1.ShakeDice(targetNum);
        }
        else if (createDiceNum == 2)
        {
            if (num == 0)
            {
                int num1 = Random.Range(1, 4);
                int num2 = Random.Range(1, 4);
                insDice1.ShakeDice(num1);
                insDice2.ShakeDice(num2);
                targetNum = num1 + num2;
            }
            else
            {
                // Splits num into two faces of at most 3, drawing the first from [1, num) below 4
                // and from [1 + num % 4, 4) otherwise. Traces: 2 gives 1+1, 3 gives 1+2 or 2+1, 5
                // gives 2+3 or 3+2, and 6 gives 3+3.
                int num1 = Random.Range(1 + (num / 4 == 0 ? num / 4 : num % 4), num / 4 == 0 ? num % 4 : 4);
                int num2 = num - num1;
                AppDebug.Log("num1 " + num1 + " num2 " + num2, "Develop");
                insDice1.ShakeDice(num1);
                insDice2.ShakeDice(num2);
                targetNum = num1 + num2;
            }
        }

        endAction = callback;
    }

    /// <summary>
    /// Shows the given faces unchanged. An empty array still builds one die, because CreateDice
    /// always makes the first one, but it sets no value. More than two entries build two dice and
    /// leave targetNum as it was.
    /// </summary>
    public void ShakeDice(int[] array, System.Action<int> callback = null)
    {
        if (array == null || 0 > array.Length)
            return;

        CreateDice(array.Length);

        //数値を設定
        if (createDiceNum == 1)
        {
            targetNum = array[0];

            insDice1.ShakeDice(targetNum);
        }
        else if (createDiceNum == 2)
        {
            int num1 = array[0];
            int num2 = array[1];
            insDice1.ShakeDice(num1);
            insDice2.ShakeDice(num2);
            targetNum = num1 + num2;
        }

        endAction = callback;
    }

    /// <summary>
    /// Runs once per die, so with two dice it fires twice. texNumberList is indexed by targetNum -
    /// 1, so a total of 5 reads entry 4, and the list must cover the largest total.
    /// </summary>
    void ShowValue()
    {
        spNumber.sprite = texNumberList[targetNum - 1];
        animator.SetTrigger("showNumberTrigger");
    }

    void AnimationEnd()
    {
        if (createDiceNum == 1)
        {
            insDice1.VanishDice();
        }
        else if (createDiceNum == 2)
        {
            insDice1.VanishDice();
            insDice2.VanishDice();
        }
        // Cleared after the call so the callback fires at most once per shake.
        if (endAction != null)
        {
            endAction(targetNum);
            endAction = null;
        }
    }

    /// <summary>
    /// Destroys whatever is under trPos1 and trPos2 when a die exists there, then instantiates new
    /// dice wired to ShowValue. The second die is made only when num exceeds 1.
    /// </summary>
    void CreateDice(int num)
    {
        createDiceNum = num;

        //親子関係削除
        if (insDice1 != null)
        {
            UtilComponent.DestroyChildren(trPos1);
            insDice1 = null;
        }
        if (insDice2 != null)
        {
            UtilComponent.DestroyChildren(trPos2);
            insDice2 = null;
        }

        //作成
        var insObj = Syrobex.ObjectManager.Instantiate(objDice, trPos1);
        insDice1 = insObj.GetComponent<DiceController>();
        insDice1.InitDice(ShowValue);

        if (num > 1)
        {
            var insObj2 = Syrobex.ObjectManager.Instantiate(objDice, trPos2);
            insDice2 = insObj2.GetComponent<DiceController>();
            insDice2.InitDice(ShowValue);
        }
    }


    void AnimationPlaySE(int seId)
    {
        AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
    }
}
