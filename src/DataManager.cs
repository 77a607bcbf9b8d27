/*
 * Keeps the player's money, name, level, owned skins, sound setting and play counters in memory
 * and stores each field under its own ObscuredPrefs key, with skins stored as "skinArr" plus an
 * index. Awake sizes the skin array and then loads every value, and the methods below rely on that
 * order. MoneyAdd and MoneySubtract save the whole state after each change. The static SaveObject
 * and LoadObject keep whole objects as Base64 text of BinaryFormatter output, and loading passes a
 * binder that limits which assemblies the stored types may come from. The quest helpers turn the
 * counters into progress ratios, labels and clear flags for quests 1 to 5.
 */
using UnityEngine;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataManager : MonoBehaviour {

    private static DataManager _instance = null;
    /// <summary>
    /// Finds the scene's DataManager on first access and caches it; if there is none, it logs an
    /// error and returns null, and each later access searches again until one is found.
    /// </summary>
    public static DataManager Instance    {
        get        {
            if (_instance == null)            {
                _instance = FindObjectOfType(typeof(DataManager)) as DataManager;
                if (_instance == null)                {
                    Debug.LogError("not");
                }
            }
            return _instance;
        }
    }

    public ObscuredInt money { get; set; }
    public ObscuredString playerName;

    public ObscuredInt playerLevel = 0;

    public const int MAX_LEVEL = 98;
    public ObscuredBool isVIP = false;

    public const int SKIN_NUM = 25;

    [HideInInspector]
    public ObscuredBool[] skinArr;
    public ObscuredInt selectedSkin;

    public ObscuredBool soundOn;

    public ObscuredInt totalPlay;
    public ObscuredInt totalWin;
    public ObscuredInt totalKill;
    public ObscuredInt totalHit;
    public ObscuredInt totalHitByEnemy;
    public ObscuredInt bestLevel;

    public ObscuredInt totallevelUp;
    public ObscuredInt totallevelDown;

    public ObscuredFloat totalDistance;


    void Awake()
    {
        // This must run before LoadData, which loops over skinArr.Length; the same length also
        // sets how many skin keys SaveData writes.
        skinArr = new ObscuredBool[SKIN_NUM];
        LoadData();
    }


    void LoadData()
    {        
        playerName = ObscuredPrefs.GetString("playerName", "Player");
        money = ObscuredPrefs.GetInt("money", 0);
        playerLevel = ObscuredPrefs.GetInt("playerLevel", 0);

        for (int i = 0; i < skinArr.Length; i++)
        {            
            skinArr[i] = ObscuredPrefs.GetBool("skinArr" + i, false);
        }
        // Skin 0 is forced to owned after loading, so a first run with every key missing (all
        // false) still has one usable skin; this value is stored only when SaveData next runs.
        skinArr[0] = true;

        selectedSkin = ObscuredPrefs.GetInt("selectedSkin", 0);

        soundOn = ObscuredPrefs.GetBool("soundOn", true);

        totalPlay = ObscuredPrefs.GetInt("totalPlay", 0);
        totalWin = ObscuredPrefs.GetInt("totalWin", 0);
        totalKill = ObscuredPrefs.GetInt("totalKill", 0);
        totalHit = ObscuredPrefs.GetInt("totalHit", 0);
        totalHitByEnemy = ObscuredPrefs.GetInt("totalHitByEnemy", 0);
        bestLevel = ObscuredPrefs.GetInt("bestLevel", 0);
        totallevelUp = ObscuredPrefs.GetInt("totallevelUp", 0);
        totallevelDown = ObscuredPrefs.GetInt("totallevelDown", 0);
        totalDistance = ObscuredPrefs.GetFloat("totalDistance", 0);
    }

    /// <summary>
    /// Writes every field, changed or not, so a caller that changes one value and then calls this
    /// stores the whole state at once.
    /// </summary>
    public void SaveData()
    {
        ObscuredPrefs.SetInt("money", money);
        ObscuredPrefs.SetString("playerName", playerName);
        ObscuredPrefs.SetInt("playerLevel", playerLevel);


        for (int i = 0; i < skinArr.Length; i++)
        {            
            ObscuredPrefs.SetBool("skinArr" + i, skinArr[i]);
        }

        ObscuredPrefs.SetInt("selectedSkin", selectedSkin);

        ObscuredPrefs.SetBool("soundOn", soundOn);

        ObscuredPrefs.SetInt("totalPlay", totalPlay);
        ObscuredPrefs.SetInt("totalWin", totalWin);
        ObscuredPrefs.SetInt("totalKill", totalKill);
        ObscuredPrefs.SetInt("totalHit", totalHit);
        ObscuredPrefs.SetInt("totalHitByEnemy", totalHitByEnemy);
        ObscuredPrefs.SetInt("bestLevel", bestLevel);
        ObscuredPrefs.SetInt("totallevelUp", totallevelUp);
        ObscuredPrefs.SetInt("totallevelDown", totallevelDown);
        ObscuredPrefs.SetFloat("totalDistance", totalDistance);
    }

    public bool isData(string n)
    {
        if (ObscuredPrefs.HasKey(n))
            return true;
        return false;

    }
    /// <summary>
    /// Adds value, which may be negative, and floors the result at zero: money 30 plus -50 gives
    /// -20, which is stored as 0. It then refreshes the money label and saves everything.
    /// </summary>
    public void MoneyAdd(int value)
    {
        money = money + value;
        if (money < 0)
        {
            money = 0;
        }

        UIManager.Instance.SetMoneyText();
        SaveData();
    }

    /// <summary>
    /// Uses the same floor as MoneyAdd: money 30 minus 50 becomes 0, not -20, because this method
    /// never refuses a subtraction.
    /// </summary>
    public void MoneySubtract(int value)
    {
        money = money - value;
        if (money < 0)
        {
            money = 0;
        }
        UIManager.Instance.SetMoneyText();
        SaveData();
    }

    /// <summary>
    /// Preferences hold strings, so the BinaryFormatter bytes are stored as Base64 text; saving
    /// under an existing name replaces the earlier value.
    /// </summary>
    public static void SaveObject<T>(string name, T instance)
    {       
        using (MemoryStream stream = new MemoryStream())
        {
            new BinaryFormatter().Serialize(stream, instance);
            ObscuredPrefs.SetString(name, System.Convert.ToBase64String(stream.ToArray()));
        }
    }

    public static T LoadObject<T>(string name) where T : new()
    {
        // A missing key returns a new default T instead of failing, which is why T needs a
        // parameterless constructor.
        if (!ObscuredPrefs.HasKey(name))
        {
            return new T();
        }

        // Get the binary string from preferences
        byte[] bytes = System.Convert.FromBase64String(ObscuredPrefs.GetString(name));

        // Convert the bytes into our instance
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            // The binder is asked to resolve each type named in the stream; the cast below still
            // throws if the stored object is not a T.
            var result = new BinaryFormatter { Binder = new SavedTypeBinder(typeof(T)) }.Deserialize(stream);

            return (T)result;
        }
    }

    /// <summary>
    /// Resolves type names while deserializing. Only types whose assembly simple name is the core
    /// library, mscorlib, this class's assembly or the root type's assembly are allowed; any other
    /// type raises SerializationException.
    /// </summary>
    private sealed class SavedTypeBinder : SerializationBinder
    {
        private readonly System.Type rootType;

        public SavedTypeBinder(System.Type _rootType)
        {
            rootType = _rootType;
        }

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // AssemblyName parses the full display name, including version, culture and key, so
            // only the simple name is compared.
            string name = new AssemblyName(assemblyName).Name;
            if (name != typeof(object).Assembly.GetName().Name && name != "mscorlib"
                && name != typeof(DataManager).Assembly.GetName().Name
                && name != rootType.Assembly.GetName().Name)
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return System.Type.GetType(typeName + ", " + assemblyName);
        }
    }

    /// <summary>
    /// Returns counter divided by goal, without clamping: 4 wins gives 0.4 and 15 wins gives 1.5.
    /// Quests 4 and 5 both read totalDistance, with goals of 1000 and 5000; any other index reports
    /// 1.
    /// </summary>
    public float GetQuestProgressValue(int _index)
    {

        switch (_index)
        {
            case 1:
                return totalWin / 10f;
            case 2:
                return totalKill / 100f;
            case 3:
                return totalPlay / 100f;
            case 4:
                return totalDistance / 1000f;
            case 5:
                return totalDistance / 5000f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// Label that matches GetQuestProgressValue. Distance is shown with one decimal, so 1234.56
    /// appears as "1234.6 / 1000"; an unknown index gets an empty string.
    /// </summary>
    public string GetQuestProgressTxt(int _index)
    {

        switch (_index)
        {
            case 1:
                return totalWin.ToString() + " / 10";
            case 2:
                return totalKill.ToString() + " / 100";
            case 3:
                return totalPlay.ToString() + " / 100";
            case 4:
                return totalDistance.ToString("F1") + " / 1000";
            case 5:
                return totalDistance.ToString("F1") + " / 5000";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Uses the same goals as the two methods above, so a quest counts as clear exactly when its
    /// progress value reaches 1; unlike GetQuestProgressValue, an unknown index gives false here.
    /// </summary>
    public bool GetSkinQuestClear(int _index)
    {
        switch (_index)
        {
            case 1:
                if (totalWin >= 10)
                { return true; }
                else
                { return false; }
            case 2:
                if (totalKill >= 100)
                { return true; }
                else
                { return false; }
            case 3:
                if (totalPlay >= 100)
                { return true; }
                else
                { return false; }
            case 4:
                if (totalDistance >= 1000)
                { return true; }
                else
                { return false; }
            case 5:
                if (totalDistance >= 5000)
                { return true; }
                else
                { return false; }
            default:
                return false;
        }
    }
}
