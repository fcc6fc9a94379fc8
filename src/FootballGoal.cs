using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A goal on the pitch. Team is the team that defends it (set on the scene's goal object). Each
/// goal adds itself to all while it exists. A scored goal parks the ball at freezBallPos, plays its
/// effect and the crowd's cheer, and (capture the field) shows its holder's colour and name on its
/// Board; LastCarId is the car that scored in it last (-1: none). Its trigger collider catches the
/// session's ball.
/// </summary>
public class FootballGoal : MonoBehaviour
{
    public static List<FootballGoal> all = new List<FootballGoal>();

    public FootballTeam Team;
    /// <summary>
    /// The id recorded by goal actions; -1 uses the goal's place in all.
    /// </summary>
    public int Id = -1;
    public Transform freezBallPos;
    public GameObject goalEffect;
    public GameObject blueEffect;
    public GameObject redEffect;
    public AudioSource cheerSound;
    public Animation cheerAnimation;
    public UILabel Board;
    public int LastCarId = -1;

    public static FootballGoal Get(int id)
    {
        FootballGoal goal = all.Find(x => x.Id == id);
        if (goal == null && id >= 0 && id < all.Count && all[id].Id < 0)
            goal = all[id];
        return goal;
    }

    public void spawnEffect(Vector3 position)
    {
        if (goalEffect != null)
            Instantiate(goalEffect, position, Quaternion.identity);
    }

    public void doCheerAnimation()
    {
        if (cheerSound != null)
            cheerSound.Play();
        if (cheerAnimation != null)
            cheerAnimation.Play();
    }

    public void ShowBlueEffect()
    {
        if (blueEffect != null)
            blueEffect.SetActive(true);
        if (redEffect != null)
            redEffect.SetActive(false);
    }

    public void ShowRedEffect()
    {
        if (redEffect != null)
            redEffect.SetActive(true);
        if (blueEffect != null)
            blueEffect.SetActive(false);
    }

    /// <summary>
    /// The red team's goal, or null when the scene has none.
    /// </summary>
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
        if (freezBallPos == null)
            freezBallPos = transform;
        all.Add(this);
    }

    void OnDestroy()
    {
        all.Remove(this);
    }

    /// <summary>
    /// The live session's own ball entering the goal's trigger scores in this goal.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        GameSession session = GameSession.Instance;
        if (session != null && session.myBall != null && other.gameObject == session.myBall.gameObject)
            session.GotGoal(this);
    }
}
