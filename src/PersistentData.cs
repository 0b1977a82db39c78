/*
 * Keeps the game's saved state as one PersistentDataRoot object and exposes its sections through
 * static properties. The root is stored in PlayerPrefs as JSON guarded by a checksum. Save only
 * sets a flag; the SaveCR coroutine started in Start stamps the save time, serialises the root,
 * writes text and checksum on its next pass and raises onSave. Load reads the text back, checks it
 * against either the current or the older checksum key, replaces the root only on a match and
 * raises onLoad with the outcome. A control panel and context menu entries give debug access to
 * saving, clearing and editing values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Support;
using Newtonsoft.Json;
using UnityEngine;
using IO = System.IO;

public enum PersistentDataLoadResult
{
  Success,
  Unknown,
  NoData,
  ChecksumMismatch
}

public class PersistentData : MonoBehaviour, IControlPanelDrawer
{
  public static Action<PersistentDataLoadResult> onLoad;
  public static Action<bool> onDelete;
  public static Action<bool> onSave;

  private static PersistentData _instance = null;
  /// <summary>
  /// _saveNow is set by Save and cleared by SaveCR after a write. _writeOut is only handed to
  /// onSave listeners and does not change what is written.
  /// </summary>
  private bool _saveNow = false;
  private bool _writeOut = true;
  /// <summary>
  /// Counts Load calls of any outcome; WaitForLoad polls it.
  /// </summary>
  private int _loadCount;

  /// <summary>
  /// The data key; both checksum keys are built from it, so changing it leaves all earlier stored
  /// values unread.
  /// </summary>
  private static readonly string Key = "PersistentData.15";
  private static readonly string ChecksumKey = Key + ".Checksum";
  private static readonly string ChecksumKey2 = Key + ".Checksum.2";

  /// <summary>
  /// Constants for both checksum functions. The field is serialized, so values set in the inspector
  /// replace this initializer, and they must match between saving and loading.
  /// </summary>
  [HideInInspector, SerializeField] private int[] checkSumValues = new int[] { 1, 1, 1, 1 };

  [SerializeField] private PersistentDataRoot _root;

  public static PersistentData instance
  {
    get { return _instance; }
  }

  public PersistentDataRoot root
  {
    get { return _root; }
  }

  /// <summary>
  /// Each static accessor goes through the current instance's root. Section references kept by
  /// callers therefore go stale once Load or Clear replaces the root, and any access before Awake
  /// has run finds no instance.
  /// </summary>
  public static PersistentDataRoot.LastSave lastSave
  {
    get { return _instance.root.lastSave; }
    set { _instance.root.lastSave = value; }
  }

  public static PersistentDataRoot.Lifetime lifetime
  {
    get { return _instance.root.lifetime; }
    set { _instance.root.lifetime = value; }
  }

  public static PersistentDataRoot.Currency currency
  {
    get { return _instance.root.currency; }
    set { _instance.root.currency = value; }
  }

  public static PersistentDataRoot.Settings settings
  {
    get { return _instance.root.settings; }
    set { _instance.root.settings = value; }
  }

  public static PersistentDataRoot.Progress progress
  {
    get { return _instance.root.progress; }
    set { _instance.root.progress = value; }
  }

  public static PersistentDataRoot.Garage garage
  {
    get { return _instance.root.garage; }
    set { _instance.root.garage = value; }
  }

  public static PersistentDataRoot.Boosts boosts
  {
    get { return _instance.root.boosts; }
    set { _instance.root.boosts = value; }
  }

  public static PersistentDataRoot.Missions missions
  {
    get { return _instance.root.missions; }
    set { _instance.root.missions = value; }
  }

  public static PersistentDataRoot.Achievements achievements
  {
    get { return _instance.root.achievements; }
    set { _instance.root.achievements = value; }
  }

  public static PersistentDataRoot.DailyChallenge dailyChallenge
  {
    get { return _instance.root.dailyChallenge; }
    set { _instance.root.dailyChallenge = value; }
  }

  public static PersistentDataRoot.WeeklyChallenge weeklyChallenge
  {
    get { return _instance.root.weeklyChallenge; }
    set { _instance.root.weeklyChallenge = value; }
  }

  public static PersistentDataRoot.Misc misc
  {
    get { return _instance.root.misc; }
    set { _instance.root.misc = value; }
  }

  public static PersistentDataRoot.Sale sale
  {
    get { return _instance.root.sale; }
    set { _instance.root.sale = value; }
  }

  public static PersistentDataRoot.FreeStuff freeStuff
  {
    get { return _instance.root.freeStuff; }
    set { _instance.root.freeStuff = value; }
  }

  private void Awake()
  {
    _instance = this;
    // Starts from fresh defaults so the accessors work before any Load.
    _root = new PersistentDataRoot();
    _root.Init();
  }

  private void Start()
  {
    StartCoroutine("SaveCR");
  }

  /// <summary>
  /// Several calls before the next SaveCR pass produce a single write, and the last writeOut value
  /// wins.
  /// </summary>
  public void Save(bool writeOut = true)
  {
    _saveNow = true;
    _writeOut = writeOut;
  }

  [ContextMenu("Load")]
  public PersistentDataLoadResult Load()
  {
    PersistentDataLoadResult result = PersistentDataLoadResult.Unknown;

    // Either checksum key counts, so data saved under the older key still loads.
    bool hasChecksumKey = PlayerPrefs.HasKey(ChecksumKey);
    hasChecksumKey |= PlayerPrefs.HasKey(ChecksumKey2);

    if (PlayerPrefs.HasKey(Key) && hasChecksumKey)
    {
      string txt = PlayerPrefs.GetString(Key);
      int storedChecksum = 0;
      int calculatedChecksum = 0;

      // The newer key takes priority; the older Checksum is used only when ChecksumKey2 is absent.
      if (PlayerPrefs.HasKey(ChecksumKey2))
      {
        storedChecksum = PlayerPrefs.GetInt(ChecksumKey2);
        calculatedChecksum = (int)Checksum2(txt);
      }
      else
      {
        storedChecksum = PlayerPrefs.GetInt(ChecksumKey);
        calculatedChecksum = (int)Checksum(txt);
      }

      // On a mismatch the current root is kept unchanged, and only the result reports the failure.
      if (storedChecksum == calculatedChecksum)
      {
        _root = RootFromText(txt);
        _root.Init();

        result = PersistentDataLoadResult.Success;
      }
      else
      {
        result = PersistentDataLoadResult.ChecksumMismatch;
      }
    }
    else
    {
      result = PersistentDataLoadResult.NoData;
    }

    // Incremented for every result, so WaitForLoad ends after the first attempt even when nothing
    // was loaded.
    ++_loadCount;

    if (null != onLoad)
    {
      onLoad(result);
    }

    return result;
  }

  [ContextMenu("Delete")]
  public bool Delete()
  {
    bool result;

    // Removes only the data key and leaves the checksum keys. Load then reports NoData because it
    // needs the data key. The result tells whether data existed.
    if (PlayerPrefs.HasKey(Key))
    {
      PlayerPrefs.DeleteKey(Key);
      result = true;
    }
    else
    {
      result = false;
    }

    if (null != onDelete)
    {
      onDelete(result);
    }

    return result;
  }

  [ContextMenu("Clear")]
  public void Clear()
  {
    // Replaces the root with defaults and queues a write, so stored data is overwritten on the
    // next SaveCR pass.
    _root = new PersistentDataRoot();
    _root.Init();
    Save(true);
  }

  /// <summary>
  /// Yields once per frame until Load has run at least once.
  /// </summary>
  public IEnumerator WaitForLoad()
  {
    while (_loadCount == 0)
    {
      yield return null;
    }
  }

  [ContextMenu("Clear lifetime.hadFBLoginReward")]
  void _ClearLifetimeHadFBLoginReward()
  {
    lifetime.hadFBLoginReward = false;
  }

  [ContextMenu("Reset Free Stuff")]
  void _ResetFreeStuff()
  {
    freeStuff = new PersistentDataRoot.FreeStuff();
  }

  /// <summary>
  /// Edits made here change the in-memory root only; they are stored only after a later Save.
  /// </summary>
  void IControlPanelDrawer.Draw(Rect r)
  {
    float w = 0.24f;
    float h = 0.04f;

    GUILayout.BeginHorizontal();
    {
      if (ControlPanelHelper.Button("Save (Write Out)", w, h))
      {
        Save(true);
      }

      if (ControlPanelHelper.Button("Save (Don't Write Out)", w, h))
      {
        Save(false);
      }

      if (ControlPanelHelper.Button("Clear", w, h))
      {
        Clear();
      }

      if (ControlPanelHelper.Button("Show", w, h))
      {
        string text = root.ToString();
    Debug.Log(text);
        Alert.instance.Show("Persistent Data", text);
      }
    }
    GUILayout.EndHorizontal();

    GUILayout.BeginHorizontal();
    {
      bool completed = lifetime.completedTutorial;
      if (ControlPanelHelper.Button(string.Format("{0} Tutorial Completed", (completed ? "Clear" : "Set")), w, h))
      {
        lifetime.completedTutorial = !completed;
      }

      bool had = lifetime.hadFBLoginReward;
      if (ControlPanelHelper.Button(string.Format("{0} Had FB Login Reward", (had ? "Clear" : "Set")), w, h))
      {
        lifetime.hadFBLoginReward = !had;
      }
    }
    GUILayout.EndHorizontal();

    GUILayout.BeginHorizontal();
    {
      if (ControlPanelHelper.Button("Reset Max Score", w, h))
      {
        lifetime.maxScore = 0;
      }

      if (ControlPanelHelper.Button("Reset Free Stuff", w, h))
      {
        freeStuff = new PersistentDataRoot.FreeStuff();
      }

      if (ControlPanelHelper.Button("Reset Collection", w, h))
      {
        // Sent as a message, so the _Clear method is looked up by name at run time.
        Collection.instance.SendMessage("_Clear");
      }
    }
    GUILayout.EndHorizontal();

    GUILayout.BeginHorizontal();
    {
      ControlPanelHelper.Box("Max Score: " + lifetime.maxScore, w, h);

      // Ids 0, 1 and 2 keep the three text fields apart. The Set button is enabled only for a
      // non-negative integer, and GUI.enabled is restored after each row so later controls stay
      // clickable.
      string count = ControlPanelHelper.TextField(0, w, h, string.Empty);

      int number = 0;
      GUI.enabled = int.TryParse(count, out number) && number >= 0;

      if (ControlPanelHelper.Button("Set " + number, w, h))
      {
        lifetime.maxScore = number;
      }
    }
    GUILayout.EndHorizontal();

    GUI.enabled = true;


    GUILayout.BeginHorizontal();
    {
      ControlPanelHelper.Box("Games: " + lifetime.games, w, h);

      string count = ControlPanelHelper.TextField(1, w, h, string.Empty);

      int number = 0;
      GUI.enabled = int.TryParse(count, out number) && number >= 0;

      if (ControlPanelHelper.Button("Set " + number, w, h))
      {
        lifetime.games = number;
      }
    }
    GUILayout.EndHorizontal();

    GUI.enabled = true;

    GUILayout.BeginHorizontal();
    {
      ControlPanelHelper.Box("Multiplier: " + progress.multiplier, w, h);

      string count = ControlPanelHelper.TextField(2, w, h, string.Empty);

      int number = 0;
      GUI.enabled = int.TryParse(count, out number) && number >= 0;

      if (ControlPanelHelper.Button("Set " + number, w, h))
      {
        progress.multiplier = number;
      }
    }
    GUILayout.EndHorizontal();

    GUI.enabled = true;

    // Each of these buttons shows one section serialised to JSON in an alert.
    if (ControlPanelHelper.Button("achievements", w, h))
    {
      Alert.instance.Show("achievements", JsonConvert.SerializeObject(achievements));
    }

    if (ControlPanelHelper.Button("boosts", w, h))
    {
      Alert.instance.Show("boosts", JsonConvert.SerializeObject(boosts));
    }

    if (ControlPanelHelper.Button("currency", w, h))
    {
      Alert.instance.Show("currency", JsonConvert.SerializeObject(currency));
    }

    if (ControlPanelHelper.Button("dailyChallenge", w, h))
    {
      Alert.instance.Show("dailyChallenge", JsonConvert.SerializeObject(dailyChallenge));
    }

    if (ControlPanelHelper.Button("freeStuff", w, h))
    {
      Alert.instance.Show("freeStuff", JsonConvert.SerializeObject(freeStuff));
    }

    if (ControlPanelHelper.Button("garage", w, h))
    {
      Alert.instance.Show("garage", JsonConvert.SerializeObject(garage));
    }

    if (ControlPanelHelper.Button("lastSave", w, h))
    {
      Alert.instance.Show("lastSave", JsonConvert.SerializeObject(lastSave));
    }

    if (ControlPanelHelper.Button("lifetime", w, h))
    {
      Alert.instance.Show("lifetime", JsonConvert.SerializeObject(lifetime));
    }

    if (ControlPanelHelper.Button("misc", w, h))
    {
      Alert.instance.Show("misc", JsonConvert.SerializeObject(misc));
    }

    if (ControlPanelHelper.Button("missions", w, h))
    {
      Alert.instance.Show("missions", JsonConvert.SerializeObject(missions));
    }

    if (ControlPanelHelper.Button("progress", w, h))
    {
      Alert.instance.Show("progress", JsonConvert.SerializeObject(progress));
    }

    if (ControlPanelHelper.Button("sale", w, h))
    {
      Alert.instance.Show("sale", JsonConvert.SerializeObject(sale));
    }

    if (ControlPanelHelper.Button("settings", w, h))
    {
      Alert.instance.Show("settings", JsonConvert.SerializeObject(settings));
    }

    if (ControlPanelHelper.Button("weeklyChallenge", w, h))
    {
      Alert.instance.Show("weeklyChallenge", JsonConvert.SerializeObject(weeklyChallenge));
    }
  }

  private IEnumerator SaveCR()
  {
    while (true)
    {
      if (_saveNow)
      {
        System.DateTime dt = MyDateTime.Now;
        // The save time is written into the root before serialising, so it is stored with the
        // data.
        _root.lastSave.year = dt.Year;
        _root.lastSave.month = dt.Month;
        _root.lastSave.day = dt.Day;
        _root.lastSave.hour = dt.Hour;
        _root.lastSave.minute = dt.Minute;
        _root.lastSave.second = dt.Second;
        _root.lastSave.dayOfYear = dt.DayOfYear;

        // A zero day means the first-played date was never set, so it is recorded once, at the
        // first save.
        if (_root.lifetime.dayFirstPlayed == 0)
        {
          _root.lifetime.dayFirstPlayed = dt.Day;
          _root.lifetime.monthFirstPlayed = dt.Month;
          _root.lifetime.yearFirstPlayed = dt.Year;
        }

        string txt = RootToText(_root);

        // The older checksum key is removed, so Load switches to Checksum2 for this data.
        if (PlayerPrefs.HasKey(ChecksumKey))
        {
          PlayerPrefs.DeleteKey(ChecksumKey);
        }

        // The checksum is computed from the exact text stored under Key, so any change to the JSON
        // layout changes it too.
        int cs = (int)Checksum2(txt);
        PlayerPrefs.SetInt(ChecksumKey2, cs);

        PlayerPrefs.SetString(Key, txt);

        PlayerPrefs.Save();

        if (null != onSave)
        {
          onSave(_writeOut);
        }

        _saveNow = false;
      }

      // The flag is checked once per frame, so at most one write happens per frame.
      yield return null;
    }
  }

  /// <summary>
  /// Older checksum: starts at length*a, adds (char mod b) * (index mod c) for every character,
  /// then multiplies by d. uint arithmetic wraps on overflow, and a zero b or c would throw on the
  /// modulo.
  /// </summary>
  private uint Checksum(string text)
  {
    uint a = (uint)(checkSumValues[0]);
    uint b = (uint)(checkSumValues[1]);
    uint c = (uint)(checkSumValues[2]);
    uint d = (uint)(checkSumValues[3]);

    char[] cs = text.ToCharArray();
    uint length = (uint)cs.Length;

    uint sum = length * a;

    for (uint i = 0; i < length; ++i)
    {
      uint temp = (uint)cs[i];
      uint cur = (temp % b) * (i % c);
      sum += cur;
    }

    sum = (uint)(sum * d);

    return sum;
  }

  /// <summary>
  /// Only digit characters contribute. For the text "a1" (length 2), only '1', code 49 at index 1,
  /// adds (49 + b) * (2 + 1) * c. The sum starts at length*a, is multiplied by d and bitwise
  /// inverted, and uint arithmetic wraps on overflow.
  /// </summary>
  private uint Checksum2(string text)
  {
    uint a = (uint)(checkSumValues[0]);
    uint b = (uint)(checkSumValues[1]);
    uint c = (uint)(checkSumValues[2]);
    uint d = (uint)(checkSumValues[3]);

    char[] cs = text.ToCharArray();
    uint length = (uint)cs.Length;

    uint sum = length * a;

    for (uint i = 0; i < length; ++i)
    {
      char ch = cs[i];

      if (char.IsDigit(ch))
      {
        uint temp = (uint)ch;
        sum += (((temp + b) * (length + i)) * c);
      }
    }

    sum *= d;

    return ~sum;
  }

  /// <summary>
  /// Deserialises with Newtonsoft.Json's default settings; Load calls Init on the result
  /// afterwards.
  /// </summary>
  private PersistentDataRoot RootFromText(string text)
  {
    return JsonConvert.DeserializeObject<PersistentDataRoot>(text);
  }

  private string RootToText(PersistentDataRoot obj)
  {
    return JsonConvert.SerializeObject(obj);
  }

  [ContextMenu("Save")]
  private void _Save()
  {
    Save(true);
  }

  [ContextMenu("Dump")]
  private void _Dump()
  {
    string text = root.ToString();
    Debug.Log(text);
  }
}
