/*
 * Static lookup tables for skin names, descriptions, prices and quest texts, plus a formatter that
 * turns a numeric level into a tier name and step.
 */
using UnityEngine;

//Skin 과 name 등 게임 데이터를 정의한 곳

public class GameData
{
    public static string GetLevelString(int _value)
    {
        // There are nine steps per tier and eleven tier names, so valid values run from 0 to 98.
        // For example, 20 gives level[2] and step 20%9+1=3, which yields "Sardine 3".
        return level[_value / 9] + " " + ((_value % 9) + 1).ToString();
    }
    public static string GetSkinName(int _index)
    {
        return skinName[_index];
    }
    public static string GetSkinDesc(int _index)
    {
        return skinDesc[_index];
    }
    public static string GetSkinQuestText(int _index)
    {
        return skinQuestTxt[_index];
    }

    //Skins
    public static readonly int[] skinCosts = { 2000, 2000, 2000, 2000, 2000, 2000, 1, 5000, 2, 3000, 5000, 3000, 100, 2000, 2000, 2000, 2000, 5000, 3, 3000, 2000, 4, 100, 100, 5 };
    static readonly string[] skinName = { "Penguin", "Boxer", "Macaroni Penguin", "Trainer", "Gym Rat", "Baby Penguin", "Cthulhu", "Robo", "Detective", "Cat?", "Pizza Deliver", "Sleepy Penguin", "Parade Penguin",
                                    "Emperor Penguin", "Humbolt Penguin", "Gentoo Penguin", "Magellan Penguin", "Tiger?", "Panda?", "Cow?", "Fairy Penguin", "Frog?", "Thunder Bear", "Bone Penguin", "Bunny?" };
    static readonly string[] skinDesc = { "Quaack--!", "Shik- Shik- This isn't the sound of the mouth.", "Look at my hair.", "It's a mealtime~", "I'm always angry.",
                                    "Qyuu?", "Obey me.", "Beep-", "The game is on.", "Nyaa--!", "Here's a pizza delivery!", "Let me sleep!", "Wah hoo~",
                                    "I am generous.", "Wanna guano?", "I know Jim.", "Let's go abroad.", "Grrrr...", "Uhmm bamboo...", "Want some milk?", "I... I'm not little!",
                                    "ribbit- ribbit--", "Rolling thunder~", "Do you wanna have a bad time?", "S...queak... que..ak" };

    /// <summary>
    /// Entries 1–5 cover the quest numbers found in skinCosts.
    /// </summary>
    static readonly string[] skinQuestTxt = { string.Empty, "win 10 times", "100 kills", "play 100 times", "run 1000 m", "run 5000 m" };

    static readonly string[] level = { "Plankton", "Krill", "Sardine", "Crab", "Icefish", "Octopus", "Seal", "Dolphin", "Marlin", "Walrus", "Shark" };

}
