using System;

using UnityEngine;


/// <summary>
/// The same record as FacebookInviteV0: a count, then the friend ids.
/// </summary>
public class FacebookSetFriendsV0 : FacebookInviteV0
{
    public override void Dump()
    {
        Debug.Log("FacebookSetFriendsV0 , Time = " + DateTime.FromOADate(Time) + " friends = " + (friends == null ? 0 : friends.Length));
    }
}
