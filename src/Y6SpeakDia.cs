/*
 * Fills a Text component at Start with a string chosen by the GameObject's name and the device's
 * system language, then sets its font from a resource. Each helper returns one of three variants:
 * Chinese for any Chinese system language, Japanese, or English for everything else. Names not in
 * the switch keep their existing text but still get the font.
 */
using UnityEngine;
using UnityEngine.UI;

public class Y6SpeakDia : MonoBehaviour
{
    /// <summary>
    /// Read once in Start, so a language change while the object lives is not picked up.
    /// </summary>
    private SystemLanguage sl;

    private void Start()
    {
        sl = Application.systemLanguage;
        // The match is exact and case-sensitive on the GameObject name, so an instantiated copy
        // carrying the (Clone) suffix falls through without text.
        switch (name)
        {
            case "WhatT":
                GetComponent<Text>().text = What();
                break;
            case "WhenT":
                GetComponent<Text>().text = When();
                break;
            case "SeeT":
                GetComponent<Text>().text = See();
                break;
            case "DogT":
                GetComponent<Text>().text = Dog();
                break;
            case "CopT":
                GetComponent<Text>().text = Cop();
                break;
            case "WhoT":
                GetComponent<Text>().text = Who();
                break;
            case "Who2T":
                GetComponent<Text>().text = WhoY();
                break;
            case "JokeT":
                GetComponent<Text>().text = Joke();
                break;
            case "LaterT":
                GetComponent<Text>().text = Later();
                break;
            case "MFT":
                GetComponent<Text>().text = MFT();
                break;
            case "ADT":
                GetComponent<Text>().text = ADT();
                break;
            case "Finish1_4T":
                GetComponent<Text>().text = Finish1_4T();
                break;
            case "BackChooseT":
                GetComponent<Text>().text = BackChoose();
                break;
            case "Room1T":
                // The room number is appended with no space, for example Room1 in English or 房间1
                // in Chinese.
                GetComponent<Text>().text = RoomT() + 1;
                break;
            case "Room2T":
                GetComponent<Text>().text = RoomT() + 2;
                break;
            case "Room3T":
                GetComponent<Text>().text = RoomT() + 3;
                break;
            case "KitchenT":
                GetComponent<Text>().text = KitchenT();
                break;
            case "WareT":
                GetComponent<Text>().text = WareHouse();
                break;
            case "HallT":
                GetComponent<Text>().text = Hall();
                break;
            case "BackT":
                GetComponent<Text>().text = BackT();
                break;
            case "StayT":
                GetComponent<Text>().text = StayT();
                break;
        }

        // Runs for every name, including unmatched ones, and needs a Text component just like the
        // cases above.
        GetComponent<Text>().font = Resources.Load<Font>("AaWanWan");
    }

    private string StayT()
    {
        // The three Chinese enum values share one string, so Traditional Chinese shows the
        // simplified characters too; every helper below checks the same three values.
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "留下";
        }

        // Japanese is checked only after Chinese, and any other language, including Unknown, falls
        // back to English.
        if (sl == SystemLanguage.Japanese)
        {
            return "滞在";
        }

        return "Stay";
    }

    /// <summary>
    /// Serves the BackT label, which is separate from BackChoose and its longer return-to-hall
    /// question.
    /// </summary>
    private string BackT()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "返回";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "リターン";
        }

        return "Back";
    }

    /// <summary>
    /// Serves HallT; the English word matches the hall that BackChoose offers to return to.
    /// </summary>
    private string Hall()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "大厅";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "ホール";
        }

        return "Hall";
    }

    /// <summary>
    /// Serves WareT; the method name differs from the label key, so search by the case string when
    /// editing.
    /// </summary>
    private string WareHouse()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "仓库";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "倉庫";
        }

        return "WareHouse";
    }

    /// <summary>
    /// Serves KitchenT and is returned as is with no number, unlike RoomT.
    /// </summary>
    private string KitchenT()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "厨房";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "キッチン";
        }

        return "Kitchen";
    }

    /// <summary>
    /// Returns only the prefix; the Room1T to Room3T cases add the digit, so this text must read
    /// well before a number.
    /// </summary>
    private string RoomT()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "房间";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "ルーム";
        }

        return "Room";
    }

    /// <summary>
    /// Serves BackChooseT, a yes-or-no prompt shown after the room's key item is obtained.
    /// </summary>
    private string BackChoose()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "你已获得本关重要道具，是否返回大厅?";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "あなたはホールを返すかどうかを、この重要な小道具を取得する必要があります?";
        }

        return "You have got the important evidence in this room,do you want to back to the hall?";
    }


    /// <summary>
    /// Serves Finish1_4T, telling the player that levels 1 to 4 must be finished first.
    /// </summary>
    private string Finish1_4T()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "请先完成1-4关卡";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "レベル1〜4を完了してください";
        }

        return "Please complete the levels from 1 to 4 first";
    }

    /// <summary>
    /// Serves ADT, offering a free hint in exchange for watching an ad.
    /// </summary>
    private string ADT()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "被困住了吗？只要看个广告就可以看免费提示哦";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "まだ閉じ込められましたか？ただ、広告は無料のヒントを見ることができます見て";
        }

        return "Are you in trapped? Just look at the ad and you will get free tips";
    }

    /// <summary>
    /// Serves MFT, the feedback variant of the ADT hint offer.
    /// </summary>
    private string MFT()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "被困住了吗？只要评价就可以看免费提示哦";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "まだ閉じ込められましたか？限り評価が無料のヒントを見ることができるようにオハイオ州";
        }

        return "Are you in trapped? Just give us feedback and you will get free tips";
    }

    /// <summary>
    /// Serves JokeT, the option to take the accusation back as a joke.
    /// </summary>
    private string Joke()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "玩笑而已";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "単なるジョーク";
        }

        return "Just a joke";
    }

    /// <summary>
    /// Serves LaterT, the option to reconsider.
    /// </summary>
    private string Later()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "让我再想想";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "もう一度考え";
        }

        return "Let me think again";
    }

    /// <summary>
    /// Dialogue lines put the speaker's name, then \n, so the name sits on its own line; the name
    /// part is identical in all three languages.
    /// </summary>
    private string What()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "美川酷子:\n干嘛!我可是第一次来你家。";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "美川酷子:\nなぜ！私はあなたの家に来て最初のです。";
        }

        return "美川酷子:\nWhat!I am the first time to your home.";
    }

    private string When()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "原田:\n什么时候可以走啊!";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "原田:\nときに私が歩いたことができます!";
        }

        return "原田:\nWhen can I go?";
    }

    /// <summary>
    /// As in What, only the text after the newline is translated.
    /// </summary>
    private string See()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "石岛:\n好久不见!";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "石岛:\n久しぶり";
        }

        return "石岛:\nLong time no see";
    }

    private string Dog()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "大雄:\n我没偷你的狗!";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "大雄:\n私はあなたの犬を盗んでいません";
        }

        return "大雄:\nI did not steal your dog";
    }

    /// <summary>
    /// Serves CopT, the police officer asking whether enough evidence is collected.
    /// </summary>
    private string Cop()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "警察:\n你证据搜集好了吗?";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "警察:\nあなたはまだ十分な証拠を集めますか?";
        }

        return "警察:\nDo you collect enough evidence?";
    }

    /// <summary>
    /// Who and WhoY have no speaker prefix, so each fills the whole Text as a single question.
    /// </summary>
    private string Who()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "谁会是小偷?";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "泥棒は誰です?";
        }

        return "Who would be the thief?";
    }

    /// <summary>
    /// Serves the Who2T case, asking whom to forgive.
    /// </summary>
    private string WhoY()
    {
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return "你想原谅谁?";
        }

        if (sl == SystemLanguage.Japanese)
        {
            return "誰が許したいです";
        }

        return "Whom do you want to forgive?";
    }
}
