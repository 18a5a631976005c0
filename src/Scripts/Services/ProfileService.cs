/*
 * Caches user profiles by numeric id and keeps the local player's own profile, served through two
 * indexers and the Self property. GetProfiles picks the ids that are missing or stale and stores
 * the caller's callback in one shared field. OnProfileGot parses a JSON array into new profiles,
 * replaces cache entries, updates Self when the id matches PlayerStatus.UserId, and then fires
 * that stored callback. Unknown ids or codes yield UserProfile.Empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using UnityExtensions;

public class ProfileService : CSingleton
{
	/// <summary>
	/// Keyed by UserProfile.userId; OnProfileGot replaces entries whole and never merges them.
	/// </summary>
	private Dictionary<ulong, UserProfile> m_cachedProfiles = new Dictionary<ulong, UserProfile> ();
	
	private UserProfile m_selfProfile;

	/// <summary>
	/// Holds one pending callback, so a later GetProfiles call overwrites an earlier one.
	/// </summary>
	private MXAction<bool> m_getProfileCallback;

	public UserProfile this [ulong userId] {
		get {
			if (m_cachedProfiles.ContainsKey (userId)) {
				return m_cachedProfiles [userId];
			} else {
				return UserProfile.Empty ();
			}
		}
	}
	/// <summary>
	/// Linear scan over the cached values that returns the first profile whose code matches.
	/// </summary>
	public UserProfile this [string code] {
		get {
			foreach (UserProfile upf in m_cachedProfiles.Values) {
				if (upf.code.Equals (code))
					return upf;
			}
			return UserProfile.Empty ();
		}
	}

	public UserProfile Self {
		get {
			// Creates an empty placeholder on first access and keeps it, so callers get the same
			// object until OnProfileGot replaces it.
			if (m_selfProfile == null)
				m_selfProfile = UserProfile.Empty ();

			return m_selfProfile;
		}
	}
	
	public void SaveProfileLocally ()
	{
		JSONObject upJson = Self.ToJson ();
		// Writes the current Self profile, placeholder included, under the playerProfile key; Save
		// flushes PlayerPrefs to storage.
		PlayerPrefs.SetString ("playerProfile", upJson.ToString ());
		PlayerPrefs.Save ();
	}

	public void GetSelfProfile (MXAction<bool> callback, bool forceUpdate = false, bool polling = false)
	{
		GetProfiles(new ulong[]{ulong.Parse(PlayerStatus.UserId)}, callback, forceUpdate, polling);
	}

	public void GetProfiles (ulong[] userIds, MXAction<bool> callback, bool forceUpdate = false, bool polling = true)

	{
		m_getProfileCallback = callback;

		BetterList<ulong> requestIds = new BetterList<ulong> ();
		foreach (ulong userId in userIds) {
			if (m_cachedProfiles.ContainsKey (userId)) {
				// A cached profile is requested again when it is older than 300 CurrentTimeStamp
				// units or when forced: with lastUpdate 1000, now 1301 gives 301 and the id is
				// requested, while now 1300 does not.
				if (((Utilities.CurrentTimeStamp - m_cachedProfiles [userId].lastUpdate) > 300L) || forceUpdate) { 
					requestIds.Add (userId);
				}
			} else {
				requestIds.Add (userId);
			}
		}

		if (requestIds.size > 0) {
		} else {
			// Every id was fresh in the cache, so success is reported without any fetch.
			m_getProfileCallback.InvokeEvent(true);
		}
	}
	
	void OnProfileGot (object[] param)
	{
		// param[0] holds the response type as a boxed int and param[1] the raw JSON text.
		EResponseType responseType = (EResponseType)(int)param [0];
		string responseContent = (string)param [1];
		int counter = 0;
		if (responseType == EResponseType.OK) {
			JSONObject jsonResponse = new JSONObject (responseContent);
			for (int i = 0, iMax = jsonResponse.list.Count; i < iMax; i++) {
				if (jsonResponse [i].type == JSONObject.Type.NULL)
					continue;

				JSONObject getProfileResult = jsonResponse [i] ["result"];
				if (getProfileResult ["Success"].b) {
					JSONObject upInfo = getProfileResult ["Value"];
					UserProfile upf = new UserProfile ();
					upf.userId = ulong.Parse (upInfo ["GameUserId"].str);
					upf.name = upInfo ["Name"].str;
					upf.facebookName = upInfo ["FacebookName"].str;
					upf.facebookId = upInfo ["FacebookId"].str;
					upf.code = upInfo ["GameUserCode"].str;
					upf.rank = (int)upInfo ["Rank"].n;
					upf.highestScore = (int)upInfo ["HighestScore"].n;
					upf.highestWave = (int)upInfo ["HighestWave"].n;
					upf.lastActiveTime = (int)upInfo ["LastActive"].n;
					upf.totalGame = (int)upInfo ["TotalGame"].n;
					upf.totalScore = (int)upInfo ["TotalScore"].n;
					upf.totalEarnings = (int)upInfo ["TotalCoinGained"].n;
					upf.coins = (int)upInfo ["Coin"].n;
					upf.furyLevel = (int)upInfo ["FuryLevel"].n;
					upf.trialId = (int)upInfo ["TrialId"].n;
					upf.trialRunned = (int)upInfo ["TrialRun"].n;
					upf.overtakenNoti = upInfo ["PushEnabled"].b;
					upf.hasRunned = upInfo ["HasRunned"].b;
					upf.friendInvited = (int)upInfo ["FriendInviteTotalCount"].n;
					upf.lifeCount = (int)upInfo ["LifeCount"].n;
					upf.headStartCount =(int)upInfo ["HeadstartCount"].n;
					upf.vaultProgress =(int)upInfo ["VaultProgress"].n;

					uint coEnambled1 = (uint)upInfo ["CostumeEnabled1"].n;
					uint coEnambled2 = (uint)upInfo ["CostumeEnabled2"].n;
					uint coEnambled3 = (uint)upInfo ["CostumeEnabled3"].n;
					uint coEnambled4 = (uint)upInfo ["CostumeEnabled4"].n;
					
					uint coSelect1 = (uint)upInfo ["CostumeSelected1"].n;
					uint coSelect2 = (uint)upInfo ["CostumeSelected2"].n;
					uint coSelect3 = (uint)upInfo ["CostumeSelected3"].n;
					uint coSelect4 = (uint)upInfo ["CostumeSelected4"].n;

					upf.unlockedCostumes = new BetterList<int> ();
					// The four unlocked words and the four selected words go to Utilities with 31
					// to produce an id list and a single selected id.
					Utilities.AppendIdsFromUints (new uint[] {coEnambled1, coEnambled2, coEnambled3, coEnambled4}, 31, upf.unlockedCostumes);
					upf.selectedCostumeId = Utilities.GetIdFromUints (new uint[] {coSelect1, coSelect2, coSelect3, coSelect4}, 31);


					// Ids missing from GameStatus.CostumeMap are collected first and removed after
					// the loop, so the list is not changed while it is enumerated.
					BetterList<int> suspiciousCostume = new BetterList<int> ();
					foreach (int cID in upf.unlockedCostumes) {
						if (!GameStatus.CostumeMap.ContainsKey (cID)) {
							suspiciousCostume.Add (cID);
						} else {
							D.Log ("CostumeId: " + cID);
						}
					}
					foreach (int cID in suspiciousCostume) {
						upf.unlockedCostumes.Remove (cID);
					}

					D.Log ("Selected Id: " + upf.selectedCostumeId);

					upf.lastUpdate = Utilities.CurrentTimeStamp;

					if (m_cachedProfiles.ContainsKey (upf.userId)) {
						m_cachedProfiles [upf.userId] = upf;
					} else {
						m_cachedProfiles.Add (upf.userId, upf);
					}

					if (upf.userId.ToString ().Equals (PlayerStatus.UserId)) {
						m_selfProfile = upf;
					}
					
					counter ++;

				}
			}

			// True if at least one entry parsed, even when other entries failed or were null.
			m_getProfileCallback.InvokeEvent (counter > 0);

		} else {
			m_getProfileCallback.InvokeEvent (false);
		}
	}
}
