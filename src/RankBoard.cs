using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A team's board in the team picker: one label row per player, best first (name and score); rows
/// without a player are cleared.
/// </summary>
public class RankBoard : MonoBehaviour
{
    public UILabel[] nameLabels = new UILabel[0];
    public UILabel[] scoreLabels = new UILabel[0];

    public void ShowPlayers(List<GameSessionPlayer> players)
    {
        for (int i = 0; i < nameLabels.Length; i++)
        {
            GameSessionPlayer p = players != null && i < players.Count ? players[i] : null;
            if (nameLabels[i] != null)
                nameLabels[i].text = p != null ? p.name : string.Empty;
            if (i < scoreLabels.Length && scoreLabels[i] != null)
                scoreLabels[i].text = p != null ? p.GetScore().ToString() : string.Empty;
        }
    }
}
