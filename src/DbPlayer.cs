/*
 * Holds one player's saved state: resources, mission and challenge results, owned personages with
 * their levels and mana, heart timers, daily-reward counters, shown events and shop purchase
 * counts. NewPlayer resets all of it to starting values and sends an install event; it runs on a
 * bad signature, on an outdated Ver, and when Player finds no saved data. After deserialisation
 * JobAfterLoad has to run before use, because it pads StoredMana, rebuilds LastDaily from its
 * ticks and wraps NextDailyReward. Personages and StoredMana are parallel lists indexed by
 * CurPers, and several lookups (GetRes, GetChallegeResult, GetItQueue) add an entry when none
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
class DbPlayer : DbSignature
{
	/// <summary>
	/// Any save whose Ver is below this is wiped by JobAfterLoad, so raising it resets every older
	/// save.
	/// </summary>
	private const int ActualVersion = 4;
	public int Ver = ActualVersion;
	public string Vid;
	public int Hearts;
	/// <summary>
	/// Helper.TimeStamp value at which the next heart returns; 0 means no restore is pending.
	/// </summary>
	public long HeartRestoreTimer = 0;
	/// <summary>
	/// While Helper.TimeStamp is below this value, PayHeart takes no heart.
	/// </summary>
	public long InfHeartTimer = 0;
	public long AskHeartsTimer = 0;
	public string Name;
	public int LastBookPage = 0;
	/// <summary>
	/// Index into Personages and StoredMana, not a personage id.
	/// </summary>
	public int CurPers = 0;
	public bool Rated = false;
	public long DopTutor = 0;
	public TutorialPos TutorPos = TutorialPos.start;
	/// <summary>
	/// NewPlayer puts an empty placeholder at index 0; GetResult answers indices past the end with
	/// a fresh, unsaved result.
	/// </summary>
	public List<MissionResult> Results = new List<MissionResult>();
	public List<ChallengeResult> ChallengeResults = new List<ChallengeResult>();
	public List<DbResVal> Resources = new List<DbResVal>();
	public List<PersLevel> Personages = new List<PersLevel>();
	/// <summary>
	/// One mana value per entry of Personages, at the same index.
	/// </summary>
	public List<int> StoredMana = new List<int>();
	public List<string> EventSignatures = new List<string>();
	/// <summary>
	/// May be null after loading; GetItQueue creates it on first use.
	/// </summary>
	public List<ItQueue> It99;
	public long CreateTime = 0;
	public float PlayTime = 0;

	/// <summary>
	/// DateTime ticks of local time, not Helper.TimeStamp; LastDaily is rebuilt from it because
	/// JsonUtility does not save properties.
	/// </summary>
	public long LastDailyTimestamp = 0;
	/// <summary>
	/// Index into DataStorage.Daily.Items. It starts at -1 so that the first UpdateLastDaily yields
	/// 0.
	/// </summary>
	public int NextDailyReward = -1;
	public int PlayDay = -1;
	public DateTime LastDaily { get; private set; }
	public bool UseLowContent;

	public long ChestAdsTimer = 0;
	public long HeartAdsTimer = 0;
	public int AB_Difficulty = 0;
	public int RepeatBonus = 0;
	/// <summary>
	/// Fraction of a crystal left over from multiplied rewards, added to the next one.
	/// </summary>
	public float DiamondTail = 0;
	public int DevCategory = 0;
	public int DevLevelId = 0;
	public int DevLevelStage = 0;
	public List<ShopItemsCount> ShopItems = new List<ShopItemsCount> ();
	public List<PersLevel> ShowedAbilities = new List<PersLevel> ();

	/// <summary>
	/// Not serialised with the rest: Player saves it into its own part through Save/Load.
	/// </summary>
	public PlayerProgress Progress = new PlayerProgress ();


	/// <summary>
	/// A record that fails its signature check is replaced by a fresh player.
	/// </summary>
	public override void OnBadSignature ()
	{
		base.OnBadSignature ();
		NewPlayer ();
	}

	public void NewPlayer ()
	{
		Helper.Log ("new player");
		Ver = ActualVersion;
		Vid = string.Empty;
		Hearts = DataStorage.Contants.StartupHearts;
		HeartRestoreTimer =
		InfHeartTimer =
		AskHeartsTimer = 0;
		Name = string.Empty;

		// Resources is cleared first, so the start crystals become a new entry rather than being
		// added to old ones.
		Resources.Clear ();
		GainReward (new DbResVal (DbResVal.CrystalsId, DataStorage.Contants.StartupCrystals), "start");
		Results.Clear ();
		// Placeholder at index 0, which IsCurrentMission counts on when Results has only one
		// entry.
		Results.Add (new MissionResult ()); 
		ChallengeResults.Clear ();

		Personages.Clear ();
		var pers = new PersLevel ();
		pers.PersId = 1;
		pers.Level = 1; 
		// The starting personage (id 1, level 1) gets a matching zero in StoredMana so that
		// CurPers 0 is valid in both lists.
		Personages.Add (pers);
		CurPers = 0;
		StoredMana.Clear ();
		StoredMana.Add (0);

		NextDailyReward = -1;
		PlayDay = -1;
		// Moves NextDailyReward and PlayDay from -1 to 0 and stamps the current time.
		UpdateLastDaily ();

		Rated = false;
		DopTutor = 0;
		CreateTime = Helper.TimeStamp;
		PlayTime = 0;
		LastBookPage = 0;

		EventSignatures.Clear ();

		ChestAdsTimer =
		HeartAdsTimer = 0;
		RepeatBonus = 0;
		DiamondTail = 0;
		DevCategory =
		DevLevelId =
		DevLevelStage = 0;
		ShopItems.Clear ();
		ShowedAbilities.Clear ();
		Progress = new PlayerProgress ();
		Progress.LevelId = 1;
		new AE_Install ().Send ();
	}


	/// <summary>
	/// Run once after deserialisation, before other members are used.
	/// </summary>
	public void JobAfterLoad ()
	{
		if (Ver < ActualVersion) {
			NewPlayer ();
		}

		// Keeps one mana slot per personage so that CurPersMana can index by CurPers.
		while (StoredMana.Count < Personages.Count) {
			StoredMana.Add (0);
		}

		LowFpsContentSwitcher.UseLowContent = UseLowContent;
		LastDaily = new DateTime (LastDailyTimestamp);
		// PlayDay never lags behind the reward index.
		if (PlayDay < NextDailyReward) {
			PlayDay = NextDailyReward;
		}
		// Wraps an index saved against a longer daily list; with 7 items a saved 9 becomes 2.
		NextDailyReward = NextDailyReward % DataStorage.Daily.Items.Count;
		Ver = ActualVersion;
	}

	public void SetName (string n)
	{
		Name = n;
	}

	/// <summary>
	/// Adds the count to the existing entry for the id, or appends one. A source string turns on
	/// logging in non-publish builds and, for crystals only, analytics. The log line runs before
	/// the zero check, so a zero reward is still logged but changes nothing.
	/// </summary>
	public void GainReward (DbResVal reward, string source = null)
	{
		if (!LoaderContext.IsPublishBuild && !string.IsNullOrEmpty (source)) {
			Helper.Log (DataStorage.Resources [reward.Id].ReadableId + ":"+ reward.Count);
		}

		if (reward.Count == 0)
			return;
		if (reward.Id == DbResVal.CrystalsId && !string.IsNullOrEmpty (source)) {
			AnalyticsManager.SendGainReal (reward.Count, source);
		}
		for (int i = 0; i < Resources.Count; i++) {
			if (Resources [i].Id == reward.Id) {
				Resources [i].Count += reward.Count;
				return;
			}
		}
		// A new object is stored, so the list does not share the caller's reward instance.
		var newRes = new DbResVal (reward.Id, reward.Count);
		Resources.Add (newRes);

	}

	/// <summary>
	/// A first-clear reward makes its resource available to the player: it clears Locked. The
	/// count itself is granted by GainReward.
	/// </summary>
	public void GainRewardFirst (DbResVal reward)
	{
		GetRes (reward.Id).Locked = false;
	}

	/// <summary>
	/// Maps a readable id to its numeric key through DataStorage.Resources. A zero count succeeds
	/// before that lookup, and an unknown id returns false.
	/// </summary>
	public bool PayRes (string resId, int count, string source)
	{
		if (count == 0)
			return true;
		foreach (var item in DataStorage.Resources) {
			if (item.Value.ReadableId == resId)
				return PayRes (item.Key, count, source);
		}
		return false;
	}

	/// <summary>
	/// Pays only in full from one existing entry: with 5 crystals, paying 7 returns false and
	/// leaves the 5 untouched. Analytics are sent only for crystals with a source.
	/// </summary>
	public bool PayRes (int resId, int count, string source = null)
	{
	
		if (count == 0)
			return true;
		for (int i = 0; i < Resources.Count; i++) {
			if (Resources [i].Id == resId && Resources [i].Count >= count) {
				Resources [i].Count -= count;
				if (resId == DbResVal.CrystalsId && !string.IsNullOrEmpty (source)) {
					AnalyticsManager.SendPayReal (count, source);
				}
				return true;
			}
		}
		return false;

	}

	public bool PayRes (ResId resId, int count, string source)
	{
		return PayRes ((int)resId, count, source);
	}

	public bool HaveRes (ResId resId, int count)
	{
		// GetRes adds a zero entry when the resource is missing, so this check can grow Resources.
		return GetRes ((int)resId).Count >= count;
	}

	/// <summary>
	/// Unlike GetRes, this never adds an entry; an absent entry reads as 0.
	/// </summary>
	public int Crystals {
		get {
			for (int a = 0; a < Resources.Count; a++) {
				if (Resources [a].Id == DbResVal.CrystalsId) {
					return Resources [a].Count;
				}
			}
			return 0; 
		}


	}

	/// <summary>
	/// On a miss it appends a zero entry, and the recursive call then finds and returns that entry.
	/// </summary>
	public DbResVal GetRes (int id)
	{
		for (int i = 0; i < Resources.Count; i++) {
			if (Resources [i].Id == id) {
				return Resources [i];
			}
		}
		Resources.Add (new DbResVal (id, 0));
		return GetRes (id);
	}

	public DbResVal GetRes (ResId id)
	{
		return GetRes ((int)id);
	}


	/// <summary>
	/// Total parts counted toward the personage that uses this part: owned minus bought, plus
	/// PartPrice for every ability below the current level. With Count 3, Bought 1, level 3 and
	/// prices 5 and 8, the result is 2 + 5 + 8 = 15. The result is never below 1, and a part that
	/// no personage uses gives level 1, so no prices are added.
	/// </summary>
	public int GetFullPartsCount (int id)
	{
		var res = GetRes (id);
		var persparam = DataStorage.Personages.Values.FirstOrDefault (x => x.PartId == id);
		var curlevel = persparam != null ? GetPersLevel (persparam) : 1;
		var needed = res.Count - res.Bought;
		for (int i = 0; i < curlevel - 1; i++) {
            if (persparam!=null)
			    needed += persparam.Ability [i].PartPrice;
		}
		if (needed <= 0)
			needed = 1;
		return needed;
	}

	public DbResVal GetRes (string id)
	{
		foreach (var item in DataStorage.Resources) {
			if (item.Value.ReadableId == id)
				return GetRes (item.Key);
		}
		// An unknown readable id returns a throwaway zero value that is not added to Resources.
		return new DbResVal (0, 0);
	}

	public MissionResult GetResult (int missionIdx)
	{
		if (missionIdx >= Results.Count)
			return new MissionResult ();
		return Results [missionIdx];
	}

	/// <summary>
	/// On a miss it creates and stores the entry, with one placeholder result at index 0, so merely
	/// asking adds data.
	/// </summary>
	public ChallengeResult GetChallegeResult (int challengeId)
	{
		for (int i = 0; i < ChallengeResults.Count; i++) {
			if (ChallengeResults [i].Id == challengeId)
				return ChallengeResults [i];
		}
		var result = new ChallengeResult ();
		result.Id = challengeId;
		result.Results.Add (new MissionResult ());
		ChallengeResults.Add (result);
		return result;
	}

    /// <summary>
    /// Within the owned list, CurPers selects an owned personage and its id is looked up. Otherwise
    /// CurPers is used as a position in DataStorage.Personages' enumeration order, falling back to
    /// the entry with id 1.
    /// </summary>
    public DbPers CurrentPersParams {
        get {
            if (CurPers < Personages.Count)
			    return DataStorage.Personages [Personages [CurPers].PersId]; 
            else {
                int idx = 0;
                foreach(var item in DataStorage.Personages)
                {
                    if (idx == CurPers) 
                        return item.Value;
                    idx++;
                }
                return DataStorage.Personages[1];
            }        
        }
    }

	public int CurrentPersLevel {
        get {
            return CurPers < Personages.Count ?
			       Personages [CurPers].Level : 1;
		}
	}

	public int GetPersLevel (DbPers pers)
	{
		for (int i = 0; i < Personages.Count; i++) {
			if (Personages [i].PersId == pers.Id)
				return Personages [i].Level;
		}
		return 1;
	}

	/// <summary>
	/// Does nothing for a personage the player does not own.
	/// </summary>
	public void IncPersLevel (DbPers pers)
	{
		for (int i = 0; i < Personages.Count; i++) {
			if (Personages [i].PersId == pers.Id) {
				Personages [i].Level += 1;
				break;
			}
		}
	}

	public bool HavePers (int persId)
	{
		for (int i = 0; i < Personages.Count; i++) {
			if (Personages [i].PersId == persId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Already-owned ids are ignored. A new personage gets a mana slot at the same index, and the
	/// gain event is sent only in that case.
	/// </summary>
	public void AddPers (int persId)
	{
		for (int i = 0; i < Personages.Count; i++) {
			if (Personages [i].PersId == persId)
				return;
		}
		var pers = new PersLevel ();
		pers.PersId = persId;
		pers.Level = 1; 
		Personages.Add (pers);
		StoredMana.Add (0);
		new AE_GainPers (DataStorage.Personages [persId]).Send ();
	}

	/// <summary>
	/// Makes an owned personage the current helper; one the player lacks is ignored.
	/// </summary>
	public void TakePers (DbPers pers)
	{
		for (int i = 0; i < Personages.Count; i++) {
			if (Personages [i].PersId == pers.Id) {
				CurPers = i;
				new AE_ChooseHelper (pers).Send ();
				return;
			}
		}
	}

	/// <summary>
	/// Marks are kept per personage and level, so a new level's ability counts as not shown yet.
	/// </summary>
	public bool IsPersAbilityShowed (DbPers pers)
	{
		int level = GetPersLevel (pers);
		return ShowedAbilities.Exists (x => x.PersId == pers.Id && x.Level == level);
	}

	public void MarkPersAbilityShowed (DbPers pers)
	{
		if (IsPersAbilityShowed (pers))
			return;
		var mark = new PersLevel ();
		mark.PersId = pers.Id;
		mark.Level = GetPersLevel (pers);
		ShowedAbilities.Add (mark);
	}

	/// <summary>
	/// How many of a magic shop item the player has bought, by the item's readable id.
	/// </summary>
	public int GetShopItemCount (string itemId)
	{
		for (int i = 0; i < ShopItems.Count; i++) {
			if (ShopItems [i].ItemId == itemId)
				return ShopItems [i].Count;
		}
		return 0;
	}

	public void IncShopItemCount (string itemId)
	{
		// Counts start at 1 on the first purchase, through the append below.
		for (int i = 0; i < ShopItems.Count; i++) {
			if (ShopItems [i].ItemId == itemId) {
				ShopItems [i].Count++;
				return;
			}
		}
		var item = new ShopItemsCount ();
		item.ItemId = itemId;
		item.Count = 1;
		ShopItems.Add (item);
	}

	/// <summary>
	/// Uses local time ticks. NextDailyReward wraps (with 7 items, 6 becomes 0), while PlayDay
	/// keeps counting.
	/// </summary>
	public void UpdateLastDaily ()
	{
		LastDailyTimestamp = DateTime.Now.Ticks;
		LastDaily = new DateTime (LastDailyTimestamp);
		NextDailyReward = (NextDailyReward + 1)%DataStorage.Daily.Items.Count;
		++PlayDay;
	}

	/// <summary>
	/// True in three cases: idx is one past the last result and that last mission is cleared; idx
	/// is the last result and it is uncleared; or idx is 1 while only the placeholder exists. For
	/// example, with 4 results and result 3 cleared, mission 4 is current.
	/// </summary>
	public bool IsCurrentMission (int idx)
	{
		return idx == Results.Count && GetResult (idx - 1).BestScores > 0 ||
		       idx == (Results.Count - 1) && GetResult (idx).BestScores == 0 ||
		       idx == 1 && Results.Count == 1;
	}

	public bool IsMissionComplete (int idx)
	{
		return GetResult (idx).BestScores > 0;
	}

	public bool IsChallengeMissionComplete (int challenge, int idx)
	{
		// GetChallegeResult creates the challenge entry if missing, so this query can add data.
		var result = GetChallegeResult (challenge);
		return result.Results.Count > idx &&
		result.Results [idx].BestScores > 0;
	}

	public bool IsCurrentChallengeMission (int challenge, int idx)
	{
		var result = GetChallegeResult (challenge);
		// The current challenge mission is the next index without a stored result.
		return idx == result.Results.Count;
	}
		
	/// <summary>
	/// Restores at most one heart per call. The next deadline is measured from the previous
	/// deadline rather than from now, so repeated calls catch up on several elapsed periods. It
	/// saves after each restore.
	/// </summary>
	public void CheckHeartsRestore ()
	{
		if (Hearts < DataStorage.Contants.StartupHearts &&
		    HeartRestoreTimer > 0 && HeartRestoreTimer < Helper.TimeStamp) {
			++Hearts;
			HeartRestoreTimer = (Hearts < DataStorage.Contants.StartupHearts) ?
				(HeartRestoreTimer + DataStorage.Contants.HeartRestoreTime) :
				0;
			Saver.DoSave ();
		}
	}

	public void PayHeart ()
	{
		// Pending restores are applied first, so the timer check below sees an up-to-date count.
		CheckHeartsRestore ();
		if (InfHeartTimer > Helper.TimeStamp)
			return;
		--Hearts;
		// A new restore countdown starts only when none is pending (0 or already past); otherwise
		// the running one is kept.
		if (HeartRestoreTimer < Helper.TimeStamp) {
			HeartRestoreTimer = Helper.TimeStamp + DataStorage.Contants.HeartRestoreTime;
		}
	}

	/// <summary>
	/// Returns the stored queue for a level, or builds and stores a random one so the level keeps
	/// the same queue afterwards. Iters is four rows of count slots (count 7 to 9, since
	/// Random.Range's int maximum is exclusive): row 0 stays zero, and rows 1, 2 and 3 get one, two
	/// and three ones at distinct random positions.
	/// </summary>
	public ItQueue GetItQueue (int levelId)
	{
		if (It99 == null)
			It99 = new List<ItQueue> ();
		for (int a = 0; a < It99.Count; a++) {
			if (It99 [a].LevelId == levelId) {
				return It99 [a];
			} 
		}
		var queue = new ItQueue ();
		queue.LevelId = levelId;
		It99.Add (queue);

		int count = UnityEngine.Random.Range (7, 10);
		queue.Iters = new int[count * 4];
		for (int i = 0; i < 4 * count; i++) {
			queue.Iters [i] = 0;
		}     

		int pos = UnityEngine.Random.Range (0, count);
		queue.Iters [count + pos] = 1;

		pos = UnityEngine.Random.Range (0, count);
		int pos2 = UnityEngine.Random.Range (0, count);
		while (pos2 == pos) { 
			pos2 = UnityEngine.Random.Range (0, count);  
		}
		queue.Iters [count * 2 + pos] = 1;
		queue.Iters [count * 2 + pos2] = 1;

		pos = UnityEngine.Random.Range (0, count);
		pos2 = UnityEngine.Random.Range (0, count);
		// Here distinct positions come from stepping forward with wrap-around rather than
		// redrawing; with count at least 7, a free slot always exists.
		if (pos2 == pos) {
			pos2 = (pos2 + 1) % count; 
		}
		var pos3 = UnityEngine.Random.Range (0, count);
		while (pos3 == pos || pos3 == pos2) {
			pos3 = (pos3 + 1) % count; 
		}
		queue.Iters [count * 3 + pos] = 1;
		queue.Iters [count * 3 + pos2] = 1;
		queue.Iters [count * 3 + pos3] = 1;
		return queue;
	}

	/// <summary>
	/// Indexes StoredMana by CurPers, so it depends on the padding done in JobAfterLoad and
	/// AddPers.
	/// </summary>
	public int CurPersMana {
		get{ 
			return StoredMana [CurPers];
		}
		set {
			StoredMana [CurPers] = value;
		}
	}

	public bool IsEventShowed (DbEvent evnt)
	{
		return EventSignatures.Contains (evnt.GetSignature ());
	}

	public void MarkEventShowed (DbEvent evnt)
	{
		// Calling this twice stores the signature twice.
		EventSignatures.Add (evnt.GetSignature ());
	}

	/// <summary>
	/// Keeps only signatures that match one of the given events. n advances only when an entry is
	/// kept, because removing one shifts the next entry into slot n.
	/// </summary>
	public void RemoveOldEvents (IList<DbEvent> events)
	{
		int n = 0;
		while (n < EventSignatures.Count) {
			var s = EventSignatures [n];
			bool find = false;
			for (int i = 0; i < events.Count; i++) {
				if (events [i].GetSignature () == s) {
					find = true;
					break;
				}
			}
			if (!find) {
				EventSignatures.Remove (s);
			} else
				n++;
		}
	}
}
