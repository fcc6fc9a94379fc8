using System.Collections.Generic;
using UnityEngine;

// A goal on the pitch. Team is the team that defends it (set on the scene's goal object). Each
// goal adds itself to all while it exists.
public class FootballGoal : MonoBehaviour
{
    public static List<FootballGoal> all = new List<FootballGoal>();

    public FootballTeam Team;

    // The red team's goal, or null when the scene has none.
    public static FootballGoal RedGoal
    {
        get { return all.Find(x => x.Team == FootballTeam.Red); }
    }

    public static FootballGoal BlueGoal
    {
        get { return all.Find(x => x.Team == FootballTeam.Blue); }
    }

    void Awake()
    {
        all.Add(this);
    }

    void OnDestroy()
    {
        all.Remove(this);
    }
}
