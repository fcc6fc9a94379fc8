/*
 * Keeps the inbox list to friends who have at least one stored message and are not blocked.
 * OnReceiveIMFriend only stores the incoming list and raises a flag. Update, after the base
 * update, adds newly qualifying friends, drops those with no messages or now blocked, toggles the
 * empty-list message and sets update when the list changed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InboxPage : InboxHandler 
{
	bool updateFriends;
	List<IMResponeFriend> iMFriends;
	// Use this for initialization
	void Start () 
	{
		base.Start ();
	}
	
	void OnEnable()
	{
		base.OnEnable ();
	}
	
	void OnDisable()
	{
		base.OnDisable ();
	}
	
	void Update()
	{
		base.Update ();

		if(updateFriends)
		{
			updateFriends = false;
			if(iMFriends == null)
			{
				throw new ArgumentNullException();
			}

			List<IMResponeFriend> qualifying = iMFriends.FindAll(x=>(InboxManager.instance.GetUserMessages(x.friendID).Count > 0 && !x.isBlocked));
			bool changed = false;
			foreach(IMResponeFriend friend in qualifying)
			{
				if(!friends.Exists(x=>x.friendID.Equals(friend.friendID)))
				{
					friends.Add(friend);
					changed = true;
				}
			}
			List<IMResponeFriend> remove = new List<IMResponeFriend>();
			// Removals are collected first and applied after this loop, because removing from
			// friends while enumerating it would throw.
			foreach(IMResponeFriend friend in friends)
			{
				if(InboxManager.instance.GetUserMessages(friend.friendID).Count == 0 || friend.isBlocked)
				{
					remove.Add(friend);
				}
			}
			foreach(IMResponeFriend friend in remove)
			{
				friends.Remove(friend);
				changed = true;
			}

            if(defaultMsg)
            {
                defaultMsg.SetActive(friends.Count == 0);
            }

			update = changed;
		}
	}

	public override void OnReceiveIMFriend(List<IMResponeFriend> f)
	{
		iMFriends = f;
		updateFriends = true;
	}
}
