using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Class keeping track of all friends and their highest score.
	/// Doesn't extend Monobehaviour so we don't need to create a 
	/// scene somewhere that will handle this.
	/// </summary>
	public class FacebookFriendsManager
	{
		public class Friend
		{
			public string Id;
			public string FullName;
			public int HighestFloor;
		}
		/// <summary>
		/// Stays null until the "me" request answers; Me can return null before then.
		/// </summary>
		private Friend _myself = null;
		private List<Friend> _allFriends = new List<Friend>();
		private static FacebookFriendsManager _instance;
		
		/// <summary>
		/// Gets an enumerable of all known friends.
		/// </summary>
		public IEnumerable<Friend> AllFriends {
			get {
				return _allFriends;
			}
		}
		
		/// <summary>
		/// Gets an enumerable of all known friends
		/// sorted by highscore.
		/// </summary>
		public IEnumerable<Friend> FriendsByScore {
			get {
				// Sorts a copy so AllFriends order is untouched; ascending, so the lowest floor
				// comes first.
				List<Friend> friends = new List<Friend>(_allFriends);
				friends.Sort( (Friend a, Friend b) => a.HighestFloor.CompareTo(b.HighestFloor) );
				return friends;
			}
		}

		/// <summary>
		/// Gets a reference to the logged in user.
		/// </summary>
		public Friend Me {
			get {
				return _myself;
			}
		}

		/// <summary>
		/// Protected constructor for singleton class.
		/// </summary>
		protected FacebookFriendsManager()
		{
		}
		
		/// <summary>
		/// Trigger the fetching of a friends list.
		/// </summary>
		public void Initialize()
		{
			// Yeah. We need to wait until the app is authorized for this to work.
			if (FacebookManager.Instance.IsAuthorized) {
				FetchFriends();
			}
			else {
				// Deferred until authorization; FetchFriends unsubscribes itself so it runs once
				// per subscription.
				FacebookManager.Instance.OnAuthorized += FetchFriends;
			}
		}
		
		/// <summary>
		/// Submits the highscore.
		/// </summary>
		public void SubmitHighscore(int pHighestFloor)
		{
		}

		/// <summary>
		/// Fetch a list of friends and their highest floor reached.
		/// </summary>
		protected void FetchFriends()
		{
			FacebookManager.Instance.OnAuthorized -= FetchFriends;
			// Clearing before both requests means repeated calls rebuild the list; the two
			// callbacks may add in either order.
			_allFriends.Clear();
			
			// Get my own information
			FacebookManager.Instance.GraphRequest(
				"me",
				"GET",
				new Action<object>((object pResult) =>
				{
					Hashtable resultObject = pResult as Hashtable;
					if (resultObject != null) {
						// We need to keep track of our own id to get our own highest floor.
						_myself = new Friend() {
							Id = (string)resultObject["id"],
							FullName = (string)resultObject["name"]
							};
						// The user is kept in the same list as friends, so AllFriends and
						// FriendsByScore include them.
						_allFriends.Add(_myself);
					}
				}));
			
			// Get our friends
			FacebookManager.Instance.GraphRequest(
				"me/friends",
				"GET",
				new Action<object>((object pResult) =>
				{
					Hashtable resultObject = pResult as Hashtable;
					if (resultObject != null) {
						// Throws if "data" is missing or not an ArrayList; each element must be a
						// Hashtable.
						ArrayList friendsArray = (ArrayList)resultObject["data"];
						foreach (Hashtable friend in friendsArray) {
							Friend thisFriend = new Friend() {
								Id = (string)friend["id"],
								FullName = (string)friend["name"] };
							_allFriends.Add(thisFriend);
						}
					}
				}));
		}

		/// <summary>
		/// A callback for getting a friend's score.
		/// </summary>
		/// <param name='pResultObject'></param>
		protected void OnGetFriendScore(object pResultObject)
		{
			// Assumes a Hashtable with an ArrayList under "data"; any other shape throws.
			ArrayList scoresList =  (ArrayList)(((Hashtable)pResultObject))["data"];
			
			foreach (object result in scoresList) {
				Debug.Log(string.Format("Response: {0}", result));
			}
		}

		/// <summary>
		/// Plain lazy singleton; not thread-safe, expected to be used from the main thread only.
		/// </summary>
		public static FacebookFriendsManager Instance {
			get {
				if (_instance == null) {
					_instance = new FacebookFriendsManager();
				}
				
				return _instance;
			}
		}
	}
}
