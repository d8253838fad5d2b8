/*
 * Returns fixed texts in one of three languages, chosen from Application.systemLanguage. Each of
 * the three Chinese values gives Chinese, Japanese gives Japanese, and every other value, Unknown
 * included, gives English. Speaker and Dialogue supply the parts that ClickToShowDialogue joins as
 * speaker, colon, newline and text.
 */
using UnityEngine;

/// <summary>
/// Texts of the coin panel and the dialogues, in Chinese, Japanese or English after
/// Application.systemLanguage, as Y6SpeakDia chooses them.
/// </summary>
public static class Language
{
    static string Pick(string chinese, string japanese, string english)
    {
        // The system language is read on every call and never cached.
        SystemLanguage sl = Application.systemLanguage;
        if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese ||
            sl == SystemLanguage.ChineseTraditional)
        {
            return chinese;
        }

        if (sl == SystemLanguage.Japanese)
        {
            return japanese;
        }

        return english;
    }

    public static string PJToGetCoins()
    {
        return Pick("评价一下就送5个金币", "レビューで5コインがもらえます", "Rate us and get 5 coins");
    }

    public static string PJToIfYouLike()
    {
        return Pick("喜欢的话就给个好评吧", "気に入ったら評価してください", "If you like the game, please rate it");
    }

    public static string GetEachTipsText()
    {
        return Pick("看一个视频可以获得3个金币", "動画を見ると3コインがもらえます", "Watch a video and get 3 coins");
    }

    public static string ADNotReady()
    {
        return Pick("视频还没准备好，请稍后再试", "動画の準備ができていません。後でもう一度お試しください", "The video is not ready yet, please try again later");
    }

    /// <summary>
    /// Speakers by ClickToShowDialogue.order: 0 the player, 1 the police officer, 2 the suspect.
    /// </summary>
    public static string Speaker(int order)
    {
        // Any order other than 0 or 1, negative values included, names the suspect.
        switch (order)
        {
            case 0:
                return Pick("我", "私", "Me");
            case 1:
                return Pick("警察", "警察", "Police");
            default:
                return Pick("嫌疑人", "容疑者", "Suspect");
        }
    }

    public static string Dialogue(string name)
    {
        // Keys are compared exactly, including case.
        switch (name)
        {
            case "photo":
                return Pick("照片上的人好眼熟……", "写真の人、見覚えがある……", "The person in this photo looks familiar...");
            case "j4":
                return Pick("证据收集好了就来大厅找我。", "証拠がそろったらホールで会いましょう。", "Come to the hall when you have the evidence.");
            case "JokeWrong":
                return Pick("……一点也不好笑。", "……全然面白くない。", "...That is not funny at all.");
            case "JokeCorrect":
                return Pick("哈哈哈，太好笑了！", "ははは、面白すぎる！", "Ha ha ha, that is so funny!");
            case "Catch":
                return Pick("好吧，是我偷了你的狗……", "わかった、犬を盗んだのは私だ……", "All right, I stole your dog...");
            case "broken":
                return Pick("坏掉了，得想别的办法。", "壊れている。別の方法を考えよう。", "It is broken. I need another way.");
            case "joke1":
                return Pick("我给你讲个笑话吧。", "ジョークを一つ話しましょう。", "Let me tell you a joke.");
            case "joke2":
                return Pick("说吧，要好笑才行。", "どうぞ、面白いのをお願いします。", "Go on, make it a funny one.");
            // An unknown key comes back unchanged, so Dialogue("j9") shows j9 rather than failing.
            default:
                return name;
        }
    }
}
