using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports achievements to the signed-in platform (Social). GameData keeps its own done flags
/// and, for most achievements, calls Unlock again on later events, so one earned while signed out,
/// or whose report failed, is reported on a later call; one that the platform accepted for the
/// signed-in user is not reported again in this run. The game's code holds no platform ids, so
/// the enum name is the achievement id.
/// </summary>
public static class AchievementsHandler
{
    public enum Achievements
    {
        FalconSitsOnCarHood, FirstOnlineGoal, Rampage, BeastMode, LoneRanger, WarmingUp, KingOfTheField,
        Champion, Veteran, DayWalker, NightWalker, ArtisticStreak, GoTurbo, FlyingMarvel, Hattrick,
        FlyingSave, Doughnut, AirTime, WallRun, Wheelie, SideWheel, BlownTire, BulbBurstSingle,
        SnowManBursted, HatsOff, TigerHits, RecordVideo
    }

    private static readonly HashSet<string> unlocked = new HashSet<string>();

    public static void Unlock(Achievements achievement)
    {
        if (!Social.localUser.authenticated)
            return;
        string key = Social.localUser.id + "/" + achievement;
        if (unlocked.Contains(key))
            return;

        Social.ReportProgress(achievement.ToString(), 100.0, (bool success) =>
        {
            if (success)
                unlocked.Add(key);
            else
                Debug.LogError("Unlock achievement failed : " + achievement);
        });
    }
}
