using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The save game that PersistentData writes as JSON: public fields, their names as keys, enums as
/// numbers. A section's first values are its field initialisers, so a field that an older save
/// lacks keeps its first value; Init() creates the sections and lists that a fresh or older save
/// lacks.
/// </summary>
[Serializable]
public class PersistentDataRoot
{
  public LastSave lastSave;
  public Lifetime lifetime;
  public Currency currency;
  public Settings settings;
  public Progress progress;
  public Garage garage;
  public Boosts boosts;
  public Missions missions;
  public Achievements achievements;
  public DailyChallenge dailyChallenge;
  public WeeklyChallenge weeklyChallenge;
  public Misc misc;
  public Sale sale;
  public FreeStuff freeStuff;

  /// <summary>
  /// Stamped by PersistentData on every write.
  /// </summary>
  [Serializable]
  public class LastSave
  {
    public int year;
    public int month;
    public int day;
    public int hour;
    public int minute;
    public int second;
    public int dayOfYear;
  }

  [Serializable]
  public class Lifetime
  {
    public bool completedTutorial;
    public bool hadFBLoginReward;
    public bool reportedScoreFB;
    public bool reportedScoreSG;

    public int games;
    public int maxScore;
    public int maxNuts;
    public int maxSeconds;
    public int totalScore;
    public int totalNuts;
    public int totalSeconds;

    // 0 = never set; stamped once on the first save.
    public int dayFirstPlayed;
    public int monthFirstPlayed;
    public int yearFirstPlayed;

    public int iapNutPurchases;
    public int iapNutTiers;
    public int iapSpannerPurchases;
    public int iapSpannerTiers;
    public int iapTotalTiers;

    /// <summary>
    /// The codes used so far, lower case, one after another.
    /// </summary>
    public string promoCodesUsed = string.Empty;
  }

  [Serializable]
  public class Currency
  {
    public int nuts;
    public int spanners;
  }

  [Serializable]
  public class Settings
  {
    public bool musicOn = true;
    public bool sfxOn = true;
  }

  [Serializable]
  public class Progress
  {
    public int multiplier = 1;
  }

  [Serializable]
  public class Garage
  {
    /// <summary>
    /// The car and driver a new player starts with and always owns.
    /// </summary>
    public const PlayerCarId StartingCar = PlayerCarId.Hilux;
    public const PlayerCarDriverId StartingDriver = PlayerCarDriverId.F1;

    public PlayerCarId selectedCar = StartingCar;
    public PlayerCarDriverId selectedDriver = StartingDriver;

    // Bought for good (Init adds the starting car and driver).
    public List<PlayerCarId> ownedCars = new List<PlayerCarId>();
    public List<PlayerCarDriverId> ownedDrivers = new List<PlayerCarDriverId>();

    // Key = (int)CarKind / (int)DriverKind.
    public Dictionary<int, PlayerCarId> currentCarVariations = new Dictionary<int, PlayerCarId>();
    public Dictionary<int, PlayerCarDriverId> currentDriverVariations = new Dictionary<int, PlayerCarDriverId>();

    // Ids of the garage items the player has been shown (NewContent); empty until first recorded.
    public List<string> seenItems = new List<string>();
  }

  [Serializable]
  public class Boosts
  {
    // Powerup levels.
    public int hoover;
    public int x2;
    public int robin;
    public int megaNut;

    // Boost counts, one per BoostType.
    public int indestructibleCar;
    public int multiplierPlus5;
    public int nutDoubler;
    public int mysteryBox;
  }

  [Serializable]
  public class Missions
  {
    public int currentSet;
    public int iteration;
    public int numPending;
    public int numSetsCompleted;
    public int dayOfYear;

    public Mission m0 = new Mission();
    public Mission m1 = new Mission();
    public Mission m2 = new Mission();

    /// <summary>
    /// The saved state of one of the three missions of the current set.
    /// </summary>
    [Serializable]
    public class Mission
    {
      public bool completed;
      // Counts from 1: the run now being attempted.
      public int currentGame = 1;
      // Running total.
      public int int0;
      public bool doCheckOnThisGame;
    }

    public Mission GetMission(int index)
    {
      switch (index)
      {
        case 0: return m0;
        case 1: return m1;
        case 2: return m2;
      }

      throw new ArgumentOutOfRangeException("index");
    }

    public void ResetMissions()
    {
      m0 = new Mission();
      m1 = new Mission();
      m2 = new Mission();
    }
  }

  [Serializable]
  public class Achievements
  {
    // Indexed by (int)AchievementId.
    public List<Achievement> list = new List<Achievement>();

    [Serializable]
    public class Achievement
    {
      // 1 = completed.
      public int comp;
      public int int0;
      public int int1;
      // 1 = reported.
      public int rep;
    }

    /// <summary>
    /// Grows the list as needed, so an achievement added since the save starts blank.
    /// </summary>
    public Achievement GetAchievement(int index)
    {
      while (list.Count <= index)
      {
        list.Add(new Achievement());
      }

      return list[index];
    }

    public void ResetAchievements()
    {
      list.Clear();
    }
  }

  [Serializable]
  public class DailyChallenge
  {
    public int currentIndex;
    public int dayOfYearCompleted;
    public int numCompleted;
    public int cogsCollected;
    // The day cogsCollected counts for.
    public int dayOfYear;
  }

  [Serializable]
  public class WeeklyChallenge
  {
    public int helmetsCollected;
    public int numCompleted;
    // The week helmetsCollected counts for: year * 100 + week of the year.
    public int week;
  }

  [Serializable]
  public class Misc
  {
    public bool adsEnabled = true;
    public bool midasFacebookRewardGiven;
    public bool midasTwitterRewardGiven;
    public bool midasVideoRewardGiven;
    public bool stigEasy;
    public int nextHomeScreenHint;
    public int nextResultsScreenHint;
    public string rateThisAppVersion = string.Empty;
  }

  [Serializable]
  public class Sale
  {
    // The current or last sale; none yet while both are DateTime.MinValue.
    public DateTime startTime;
    public DateTime endTime;
    // How much more a spanner pack gives during the sale, in percent.
    public int spannersPercent;
  }

  [Serializable]
  public class FreeStuff
  {
    // Ids of the one-time items already clicked.
    public List<string> clickedItems = new List<string>();
    // Videos watched on videoDayOfYear.
    public int videoDayOfYear;
    public int videosWatched;
  }

  /// <summary>
  /// Run after construction and after every load.
  /// </summary>
  public void Init()
  {
    if (lastSave == null) lastSave = new LastSave();
    if (lifetime == null) lifetime = new Lifetime();
    if (currency == null) currency = new Currency();
    if (settings == null) settings = new Settings();
    if (progress == null) progress = new Progress();
    if (garage == null) garage = new Garage();
    if (boosts == null) boosts = new Boosts();
    if (missions == null) missions = new Missions();
    if (achievements == null) achievements = new Achievements();
    if (dailyChallenge == null) dailyChallenge = new DailyChallenge();
    if (weeklyChallenge == null) weeklyChallenge = new WeeklyChallenge();
    if (misc == null) misc = new Misc();
    if (sale == null) sale = new Sale();
    if (freeStuff == null) freeStuff = new FreeStuff();

    if (lifetime.promoCodesUsed == null) lifetime.promoCodesUsed = string.Empty;
    if (misc.rateThisAppVersion == null) misc.rateThisAppVersion = string.Empty;

    if (garage.ownedCars == null) garage.ownedCars = new List<PlayerCarId>();
    if (garage.ownedDrivers == null) garage.ownedDrivers = new List<PlayerCarDriverId>();
    if (garage.currentCarVariations == null) garage.currentCarVariations = new Dictionary<int, PlayerCarId>();
    if (garage.currentDriverVariations == null) garage.currentDriverVariations = new Dictionary<int, PlayerCarDriverId>();
    if (garage.seenItems == null) garage.seenItems = new List<string>();
    if (!garage.ownedCars.Contains(Garage.StartingCar)) garage.ownedCars.Add(Garage.StartingCar);
    if (!garage.ownedDrivers.Contains(Garage.StartingDriver)) garage.ownedDrivers.Add(Garage.StartingDriver);

    if (missions.m0 == null) missions.m0 = new Missions.Mission();
    if (missions.m1 == null) missions.m1 = new Missions.Mission();
    if (missions.m2 == null) missions.m2 = new Missions.Mission();

    if (achievements.list == null) achievements.list = new List<Achievements.Achievement>();
    if (freeStuff.clickedItems == null) freeStuff.clickedItems = new List<string>();
  }

  public override string ToString()
  {
    return JsonConvert.SerializeObject(this, Formatting.Indented);
  }
}
