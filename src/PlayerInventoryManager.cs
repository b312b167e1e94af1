/*
 * Keeps the player's darklet inventory as one shared list and persists it to a per-profile binary
 * file and to a server-side container. Loading starts at CheckInventory, which reads the local
 * file when it exists and otherwise tries the server. Every server-side failure falls back to
 * LoadInventory. A missing local file, a failed RefreshTeam or fewer than twelve darklets falls
 * back to RefreshInventory, which builds a default twelve-darklet team. Each path renumbers UIDs
 * from zero through the shared m_currDarkletID counter and passes the list to
 * DarkletTeamManager.RefreshTeam. SortDarklets reorders the list in place and remembers the last
 * sort, so repeating it flips the order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using static DarkletLocalData;

public class PlayerInventoryManager
{
    /// <summary>
    /// Created eagerly by the type's static initializer. Every caller reaches the same list and
    /// counters through Instance.
    /// </summary>
    private static readonly PlayerInventoryManager instance = new PlayerInventoryManager();
	/// <summary>
	/// Reference darklet passed to GetExperienceValue by SortDarkletsByXP. It must be set before an
	/// XP sort, because every comparison reads it.
	/// </summary>
	public static DarkletInstance XPCompareDarklet;

    // Begins with no particular sort
    private DarkletSortTypes m_currSort;
    // Begins with Ascending order
    private bool m_isAscending;
    /// <summary>
    /// Next UID to hand out. It is reset to zero whenever the list is rebuilt or loaded, so UIDs
    /// are unique only within the current list.
    /// </summary>
    private int m_currDarkletID;
    /// <summary>
    /// Stays null until LoadInventory, LoadInventoryFromServer or one of the set-up methods assigns
    /// it. Until then Count, NumNewDarklets and the lookups throw.
    /// </summary>
    private List<DarkletInstance> mInventory;

    /// <summary>
    /// True only while LoadInventoryFromServer is running. LoadInventory clears it at its end, so
    /// each fallback path from the server load also resets it.
    /// </summary>
    private bool m_isLoadingFromServer;

    private PlayerInventoryManager()
    {
        Awake();
    }

    /// <summary>
    /// An explicit static constructor keeps the type from being marked beforefieldinit. The
    /// instance is then created exactly when the class is first used.
    /// </summary>
    static PlayerInventoryManager()
    {

    }

    public static PlayerInventoryManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
    }

    public bool IsLoadingFromServer
    {
        get
        {
            return m_isLoadingFromServer;
        } 
    }

    public int Count
    {
        get
        {
            return mInventory.Count;
        }
    }

    public List<DarkletInstance> List
    {
        get { return mInventory; }
    }

	/// <summary>
	/// Walks the whole list on each read. It counts darklets flagged New, such as those that
	/// RefreshInventoryWithUnlockGame adds.
	/// </summary>
	public int NumNewDarklets
	{
		get
		{
			int numNewDarklets = 0;

			foreach(DarkletInstance darklet in mInventory)
			{
				if(darklet.New)
				{
					numNewDarklets += 1;
				}
			}

			return numNewDarklets;
		}
	}

    /// <summary>
    /// Resets only the sort state and the loading flag. It neither creates nor loads the inventory
    /// list.
    /// </summary>
    public void Init()
    {
        m_currSort = DarkletSortTypes.None;
        m_isAscending = true;
        m_isLoadingFromServer = false;
    }

    public DarkletInstance GetDarklet(int index)
    {
        return mInventory[index];
    }

    /// <summary>
    /// Numbering happens here, so every darklet added through this method gets the next UID before
    /// its Init runs and before it joins the list.
    /// </summary>
    public void AddDarklet(DarkletInstance newdarklet)
    {
        newdarklet.UID = m_currDarkletID;
        m_currDarkletID += 1;
        newdarklet.Init();
        mInventory.Add(newdarklet);
    }

    /// <summary>
    /// Keeps the old darklet's UID and list position, so lookups by UID still find the replacement.
    /// </summary>
    public void ReplaceDarklet(DarkletInstance oldDarklet, DarkletInstance newDarklet)
    {
        // This is assigned before the lookup, so newDarklet takes the UID even when oldDarklet is
        // missing and nothing else changes.
        newDarklet.UID = oldDarklet.UID;
        int index = mInventory.IndexOf(oldDarklet);

        if(index == -1)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogError("Error Inventroy ReplaceDarklet: Old darklet not in list");
            }
            return;
        }

        mInventory[index] = newDarklet;

        // A Slot other than -1 marks a team member. The replacement takes over that team slot
        // through DarkletTeamManager.
        if(oldDarklet.Slot != -1)
        {
            DarkletTeamManager.Instance.SwapDarklet(oldDarklet.Slot, newDarklet);
        }
        SaveInventory();
    }

    ///Removes darklet from inventroy entirely
    public void RemoveDarklet(DarkletInstance darklet)
    {
        // Removal happens only while more than twelve darklets remain, so the list never drops
        // below the twelve that loading requires. The save runs either way.
        if(Count > 12)
        {
            mInventory.Remove(darklet);
        }
        
        SaveInventory();
    }
    
    ///Find a DarkletInstance UID in inventory
    public DarkletInstance FindDarkletWithID(int id)
    {
        // Linear scan that returns the first match. It returns null when nothing matches, so
        // callers must check for null.
        foreach(DarkletInstance darklet in mInventory)
        {
            if (darklet.UID == id)
            {
                return darklet;
            }
        }

        if(Debug.isDebugBuild)
        {
            Debug.LogWarning("Darklet with ID " + id + " not found!");
        }

        return null;
    }

    /// <summary>
    /// Matches on DarkletTypeID rather than on the instance, so any darklet of the same kind
    /// counts.
    /// </summary>
    public bool ContainsDarkletType(DarkletInstance darklet)
    {
        foreach(DarkletInstance dl in mInventory)
        {
            if (dl.DarkletTypeID == darklet.DarkletTypeID)
                return true;
        }
        return false;
    }

    ///Sorts inventory based on a specific type
    public void SortDarklets(DarkletSortTypes sortType, 
                          bool overrideOrder = false, 
                          bool isAscending = false)
    {
        // If no specific sort is provided we can toggle order
        if (sortType == DarkletSortTypes.None)
        {
            // With no explicit type the previous sort is repeated. The toggle logic below then
            // flips its direction.
            sortType = m_currSort;
        }

        switch (sortType)
        {
            // Sort by XP
            case DarkletSortTypes.XP:
                mInventory.Sort(SortDarkletsByXP);
                break;
            // Sort by favourite
            case DarkletSortTypes.Favourite:
                mInventory.Sort(SortDarkletsByFavorite);
                break;
            // Sort by rank
            case DarkletSortTypes.Rank:
                mInventory.Sort(SortDarkletsByRank);
                break;
            // Sort by level
            case DarkletSortTypes.Level:
                mInventory.Sort(SortDarkletsByLevel);
                break;
			case DarkletSortTypes.Selected:
				mInventory.Sort(SortDarkletsBySelected);
				break;
            default:

                #region Sort by Elements
                // Element sorts depend on the enum name of each entry from Dark to Lightning
                // matching an Elements member. Enum.Parse throws otherwise.
                if (sortType >= DarkletSortTypes.Dark && sortType <= DarkletSortTypes.Lightning)
                {
                    Elements element;
                    try{
                        element = (Elements)Enum.Parse(typeof(Elements), sortType.ToString());
                    }
                    catch(Exception)
                    {
                        if(Debug.isDebugBuild)
                        {
                            Debug.LogError("No such element to sort with : " + sortType.ToString());
                        }
                        // This break leaves the whole switch, so the effect block and the order
                        // handling for this call are skipped. The order handling still runs after
                        // the switch.
                        break;
                    }
                    SortDarkletsByElement(element);
                }
                #endregion
				
				#region Sort by Effects
				// Relies on the effect entries lying between Shield and Breaker; names are
				// lowercased because the Effects members are lowercase.
				if(sortType >= DarkletSortTypes.Shield && sortType <= DarkletSortTypes.Breaker)
				{
					Effects effect;

					try{
						effect = (Effects)Enum.Parse (typeof(Effects), sortType.ToString().ToLower());
					}
					catch(Exception)
					{
						if(Debug.isDebugBuild)
						{
                            Debug.LogError("No such element to sort with : " + sortType.ToString().ToLower());
						}
						break;
					}
					SortDarkletsByEffect(effect);
				}
				#endregion
                break;
        }

        // If sorting order is provided sort based on that
        if (overrideOrder)
        {
            // A forced order records the sort and its direction. The comparators put the highest
            // values first, so descending here means reversing that result.
            m_currSort = sortType;
            m_isAscending = isAscending;
            if (!isAscending)
            {
                mInventory.Reverse();
            }
        }
        // Else determine if sorting is reversed or not
        else
        {
            // Repeating a sort flips the direction. For example, calling XP twice gives highest XP
            // first on the first call; the second call toggles m_isAscending to false and
            // reverses, so the lowest comes first. A third call sorts again without reversing.
            if (m_currSort == sortType)
            {
                // Sort type doesn't matter
                if (sortType != DarkletSortTypes.None)
                {
                    // Toggle the sorting order
                    m_isAscending = !m_isAscending;
                }
                if (!m_isAscending)
                {
                    mInventory.Reverse();
                }
            }
            else
            {
                // Switching to a different sort always starts in the comparator's natural order
                // and skips the reverse.
                m_currSort = sortType;
                m_isAscending = true;
            }
        }
    }

    /// <summary>
    /// Puts the higher experience value first, with ties passed to ElementographicalCompare.
    /// GetExperienceValue is called up to four times per comparison.
    /// </summary>
    public static int SortDarkletsByXP(DarkletInstance x, DarkletInstance y)
    {
		//Sorted by descending EXPvalue
		if(x.GetExperienceValue (XPCompareDarklet) < y.GetExperienceValue (XPCompareDarklet))
		{
			return 1;
		}
		else if(x.GetExperienceValue (XPCompareDarklet) > y.GetExperienceValue (XPCompareDarklet))
		{
			return -1;
		}
		else
		{
			return ElementographicalCompare(x, y);
		}

    }

    /// <summary>
    /// Selected darklets come first, ordered by ascending Slot. Unselected ones follow, also
    /// ordered by Slot, and there is no further tie-break.
    /// </summary>
    public static int SortDarkletsBySelected (DarkletInstance x, DarkletInstance y)
    {

        if(x.Selected && !y.Selected)
        {
            return -1;
        }
        else if(!x.Selected && y.Selected)
        {
            return 1;
        }
        else
        {
            // Equal slots return 0. List.Sort is not stable, so darklets that tie keep no
            // guaranteed order.
            if(x.Slot < y.Slot)
            {
                return -1;
            }
            else if(x.Slot > y.Slot)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Higher Level comes first. The same tie chain as the rank and XP sorts decides equal levels.
    /// </summary>
    public static int SortDarkletsByLevel(DarkletInstance x, DarkletInstance y)
    {
        if (x.Level < y.Level)
        {
            return 1;
        }
        else if (x.Level > y.Level)
        {
            return -1;
        }
        else
        {
            return ElementographicalCompare(x, y);
        }

    }
    public static int SortDarkletsByRank(DarkletInstance x, DarkletInstance y)
    {
        if (x.Rank < y.Rank)
        {
            return 1;
        }
        else if (x.Rank > y.Rank)
        {
            return -1;
        }
        else
        {
            return ElementographicalCompare(x, y);
        }

    }
    /// <summary>
    /// Favorited darklets go before unfavorited ones, and each group is then ordered by
    /// ElementographicalCompare.
    /// </summary>
    public static int SortDarkletsByFavorite(DarkletInstance x, DarkletInstance y)
    {
        if (x.Favorited && !y.Favorited)
        {
            return -1;
        }
        else if (!x.Favorited && y.Favorited)
        {
            return 1;
        }
        else
        {
            return ElementographicalCompare(x, y);
        }

    }
    /// <summary>
    /// The Elements value is converted once, outside the comparison. The resulting index then
    /// selects the same entry in each darklet's damage arrays.
    /// </summary>
    private void SortDarkletsByElement(Elements element)
    {
        ComponentSettings.EnumElements componentElement = ComponentSettings.ConvertToEnumElement(element);

        mInventory.Sort( (x, y) => {
            // Hard Attacking Comparison
            float[] xHardDamage = x.GetHardDamage();
            float[] yHardDamage = y.GetHardDamage();

            // Hard damage for the element decides first, and the higher value wins. Percentage
            // damage is consulted only when the hard values are equal.
            if (xHardDamage[(int)componentElement] > yHardDamage[(int)componentElement])
            {
                return -1;
            }
            else if (xHardDamage[(int)componentElement] < yHardDamage[(int)componentElement])
            {
                return 1;
            }

            // Percentage Attacking Comparison
            float[] xPerDamage = x.GetPercentageDamage();
            float[] yPerDamage = y.GetPercentageDamage();

            if (xPerDamage[(int)componentElement] > yPerDamage[(int)componentElement])
            {
                return -1;
            }
            else if (xPerDamage[(int)componentElement] < yPerDamage[(int)componentElement])
            {
                return 1;
            }

            return ElementographicalCompare(x, y);
        });
    }

	/// <summary>
	/// Higher value of the mapped non-elemental stat comes first. Shield, breaker and heal each
	/// read their own entry, and every other effect reads Regen.
	/// </summary>
	private void SortDarkletsByEffect(Effects effect)
	{
		NonElementalTeamStats stat = ConvertFromDDEffects(effect);

		mInventory.Sort( (x, y) => {
			
			float[] xEffectDamage = x.GetNonElementalStats();
			float[] yEffectDamage = y.GetNonElementalStats();
			
			if (xEffectDamage[(int)stat] > yEffectDamage[(int)stat])
			{
				return -1;
			}
			else if (xEffectDamage[(int)stat] < yEffectDamage[(int)stat])
			{
				return 1;
			}

			return ElementographicalCompare(x, y);
		});
	}

	/// <summary>
	/// Shared tie-break for the sorts. It orders by FirstElement descending, then Rank descending,
	/// then DarkletTypeID descending, so darklets of the same type end up next to each other.
	/// </summary>
	public static int ElementographicalCompare(DarkletInstance x, DarkletInstance y)
	{
		//Elemental sorting
		if (x.FirstElement < y.FirstElement)
		{
			return 1;
		}
		else if (x.FirstElement > y.FirstElement)
		{
			return -1;
		}
		//Rank sorting
		else if (x.Rank < y.Rank)
		{
			return 1;
		}
		else if (x.Rank > y.Rank)
		{
			return -1;
		}
		else
		{
			// Throwing the same kind of darklets next to each other
			return IdCompare(x, y);
		}
	}

	/// <summary>
	/// Returns 0 for equal type IDs. Two darklets of the same type therefore tie completely, and
	/// their relative order after a sort is unspecified.
	/// </summary>
	public static int IdCompare(DarkletInstance x, DarkletInstance y)
	{
		//ID sorting
		if(x.DarkletTypeID < y.DarkletTypeID)
		{
			return 1;
		}
		else if(x.DarkletTypeID > y.DarkletTypeID)
		{
			return -1;
		}

		return 0;
	}

	/// <summary>
	/// Effects without their own case map to Regen, the same stat as heal.
	/// </summary>
	private NonElementalTeamStats ConvertFromDDEffects(Effects effect)
	{
		switch(effect)
		{
		case Effects.shield:
			return NonElementalTeamStats.Shield;
		case Effects.breaker:
			return NonElementalTeamStats.Breaker;
		case Effects.heal:
			return NonElementalTeamStats.Regen;
		default:
			return NonElementalTeamStats.Regen;
		}
	}

    // Save Inventory
    public void SaveInventory()
    {
        // The directory is created first, so opening the file in FileMode.Create cannot fail for
        // lack of a folder.
        if(!Directory.Exists(Settings.BINARIES_DIRECTORY))
        {
            Directory.CreateDirectory(Settings.BINARIES_DIRECTORY);
        }

        try
        {
            // FileMode.Create truncates any existing file, so each save replaces the whole profile
            // inventory. The file name includes CurrentProfile, so each profile keeps its own
            // file.
            using (Stream stream = File.Open(Path.Combine(Settings.BINARIES_DIRECTORY, "darkletinventory" + SaveGameManager.Instance.CurrentProfile + ".bin"), FileMode.Create))
            {
                var serializer = new DDDSerializer();
                serializer.Serialize(stream, mInventory);
            }
        }
        catch (Exception e)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogWarning("Cannot save inventory file : " + e);
            }
        }

        if(Debug.isDebugBuild)
        {
            // Logged even after a failed write, because the catch above only logs and does not
            // return.
            Debug.Log("Saving inventory");
        }
    }

    // Load Inventory
    public void LoadInventory()
    {

        // Stays empty unless the file exists in the primary directory, or else in the alternate
        // one. The primary directory takes precedence.
        string inventoryFileLoc = string.Empty;

        if (File.Exists(Path.Combine(Settings.BINARIES_DIRECTORY , "darkletinventory" + SaveGameManager.Instance.CurrentProfile + ".bin")))
        {
            inventoryFileLoc = Settings.BINARIES_DIRECTORY;
        }
        else
        {
            if(File.Exists(Path.Combine(Settings.BINARIES_DIRECTORY_ALT , "darkletinventory" + SaveGameManager.Instance.CurrentProfile + ".bin")))
            {
                inventoryFileLoc = Settings.BINARIES_DIRECTORY_ALT;
            }
        }

        if (!string.IsNullOrEmpty(inventoryFileLoc))
        {

            try
            {
                using (Stream stream = File.Open(Path.Combine(inventoryFileLoc, "darkletinventory" + SaveGameManager.Instance.CurrentProfile + ".bin"), FileMode.Open))
                {
                    DDDSerializer serializer = new DDDSerializer();
                    mInventory = (List<DarkletInstance>)serializer.Deserialize(stream, null, typeof(List<DarkletInstance>));
                }
                // UIDs are renumbered in file order, so stored UIDs are not kept. Slot is read
                // before darklet.Init and written back after it, so the saved team slot survives
                // whatever Init sets.
                m_currDarkletID = 0;
                foreach (DarkletInstance darklet in mInventory)
                {
                    int slot = darklet.Slot;
                    darklet.UID = m_currDarkletID;
                    m_currDarkletID += 1;

                    darklet.Init();
                    darklet.Slot = slot;
                }

                // This will return false if their is no darklet formation data found.
                if (!DarkletTeamManager.Instance.RefreshTeam(mInventory))
                {
                    if(Debug.isDebugBuild)
                    {
                        Debug.LogWarning("Error! darkletinventory.bin did not have 12 darklets selected! Resetting...");
                    }
                    RefreshInventory();
                }

                if(Debug.isDebugBuild)
                {
                    Debug.Log("Inventory Loaded");
                }
            }
            catch (Exception e)
            {
                if(Debug.isDebugBuild)
                {
                    Debug.LogWarning("Cannot open inventory file " + Path.Combine(Settings.BINARIES_DIRECTORY , "darkletinventory" + SaveGameManager.Instance.CurrentProfile + ".bin")  + " : " + e);
                }
                // The exception propagates after logging. The size check and the clearing of the
                // loading flag below do not run in that case.
                throw e;
            }

        }
        else
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogWarning("No inventory file found at : " + Path.Combine(Settings.BINARIES_DIRECTORY , "darkletinventory" + SaveGameManager.Instance.CurrentProfile + ".bin"));
            }
            RefreshInventory();
        }
        
        // This guard backs up every path above. Twelve matches the team size that RefreshInventory
        // builds.
        if (mInventory == null || mInventory.Count < 12)
        {
            // In case we messed up the inventory load an empty one
            RefreshInventory();
        }

        m_isLoadingFromServer = false;
    }

    /// <summary>
    /// Only the primary directory is checked here. A file only in the alternate directory is
    /// reached through the server path's fallback to LoadInventory.
    /// </summary>
    public void CheckInventory()
    {
        // If the file exists just load up the file
        if (File.Exists(Path.Combine(Settings.BINARIES_DIRECTORY , "darkletinventory" + SaveGameManager.Instance.CurrentProfile + ".bin")))
        {
            if(Debug.isDebugBuild)
            {
                Debug.Log("Check finished. Loading darklets from local");
            }
            LoadInventory();
        }
        else
        {
            // Time to check the database
            if(Debug.isDebugBuild)
            {
                Debug.Log("Check finished. Loading darklets from server");
            }

            LoadInventoryFromServer();
        }
    }

    /// <summary>
    /// Guests never write to the server. Other users get the inventory serialized into the
    /// in-memory container, and an upload is triggered only when requiresSync is true.
    /// </summary>
    public void SaveInventoryToServer(bool requiresSync)
    {
        //Do nothing if we are a guest
        if (UserDataManager.Instance.IsGuest())
        {
            return;
        }

        //grab a container from memory to write to locally
        UserDataManager.InventoryEntry newContainer = UserDataManager.Instance.GetBinaryFilesContainer();

        // Serialize the inventory into the container
        try
        {
            // The container gets a fresh byte array on each call, replacing any darklet data
            // stored in it before.
            using (MemoryStream stream = new MemoryStream())
            {
                var serializer = new DDDSerializer();

                serializer.Serialize(stream, mInventory);
                newContainer.Darklets = stream.ToArray();
            }

            Debug.Log("Darklets saved to server");

            // A server timestamp string is stored under the same key with both flag values. Then
            // the save and the binary upload are requested.
            if (requiresSync)
            { 
                SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), false);
                SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), true);
                UserDataManager.Instance.SaveAsync();

                UserDataManager.Instance.SaveBinaryFiles();

                Debug.Log("Binary files synced");
                
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Cannot save inventory file to server: " + e);
        }
    }

    /// <summary>
    /// The server copy is used only when it deserializes, passes the formation checks and holds at
    /// least twelve darklets. Any other outcome loads the local file instead.
    /// </summary>
    public void LoadInventoryFromServer()
    {

        //Guests only load the local inventory
        if (UserDataManager.Instance.IsGuest())
        {
            m_isLoadingFromServer = false;
            LoadInventory();
            return;
        }

        // Set before any server work. Every fallback below ends in LoadInventory, which clears it
        // again.
        m_isLoadingFromServer = true;

        //retrieve the binary files from the server
        try
        {

            UserDataManager.InventoryEntry binaryFiles = UserDataManager.Instance.GetBinaryFilesContainer();

            //the container is created with a base64String "null"
            if (!Convert.ToBase64String(binaryFiles.Darklets).Equals("null"))
            {
                var serializer1 = new DDDSerializer();

                List<DarkletInstance> retrievedInventory;
                using (MemoryStream stream = new MemoryStream(binaryFiles.Darklets))
                {
                    retrievedInventory = (List<DarkletInstance>)serializer1.Deserialize(stream, null, typeof(List<DarkletInstance>));
                }

                m_currDarkletID = 0;
                // This becomes true if any darklet has a type other than 1. When the tutorial is
                // complete, a server list made only of type 1 darklets is rejected.
                bool hasCorrectFormation = false;

                foreach (DarkletInstance darklet in retrievedInventory)
                {
                    int slot = darklet.Slot;
                    darklet.UID = m_currDarkletID;
                    m_currDarkletID += 1;

                    darklet.Init();

                    darklet.Slot = slot;

                    if(darklet.DarkletTypeID != 1)
                    {
                        hasCorrectFormation = true;
                    }
                }

                // This will return false if their is no darklet formation data found.
                if ( (SaveGameManager.Instance.SaveGame.TutorialComplete && !hasCorrectFormation) || !DarkletTeamManager.Instance.RefreshTeam(retrievedInventory))
                {
                    if(Debug.isDebugBuild)
                    {
                         Debug.LogWarning("Error! Server darklet binary did not have correct darklet formation! Loading from local...");
                    }
                    LoadInventory();
                    return;
                }                

                // Assigned only after the checks pass. RefreshTeam has already been given
                // retrievedInventory, so the team and the list match.
                mInventory = retrievedInventory;
                
                if(Debug.isDebugBuild)
                {
                    Debug.Log("Darklets loaded from server");
                }
            }
            else
            {
                if(Debug.isDebugBuild)
                {
                    Debug.LogWarning("Server inventory is null!");
                }

                LoadInventory();

                return;
            }
        }
        catch (Exception e)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogWarning("Cannot load darklets from server : " + e);
            }

            LoadInventory();
            return;
        }

        // This guard also catches a server list that passed the formation checks but is too short.
        if (mInventory == null || mInventory.Count < 12)
        {
            // In case we messed up the inventory load the local one
            LoadInventory();
            return;
        }

        //make sure server and local are identical
        SaveInventory();

        // The local file is written just before this point, so the disk copy mirrors what came
        // from the server.
        m_isLoadingFromServer = false;

    }

    /// <summary>
    /// Builds the default team: twelve type 1 darklets, all selected, in slots 0 to 11, with UIDs 0
    /// to 11 in the same order. It saves locally but does not push to the server.
    /// </summary>
    public void RefreshInventory()
    {

        mInventory = new List<DarkletInstance>();
        m_currDarkletID = 0;

        DarkletInstance initialDarklet = new DarkletInstance(1);
        initialDarklet.Level = ResourcesManager.Instance.GetDarkletType(1).MaxLevel - 1;
        initialDarklet.Slot = 0;
        initialDarklet.Selected = true;
        // Worked example: a requirement of 100 at this rank and level, minus a first sacrifice
        // value of 40, plus 1, gives 61. Level here is MaxLevel - 1, so the index is MaxLevel - 2.
        initialDarklet.ToNextLevel = PlayerSettings.LevelUpExpReq[(int)initialDarklet.Rank, initialDarklet.Level - 1] - PlayerSettings.XPDarkletSacExp[0] + 1;
        AddDarklet(initialDarklet);

        // The first darklet takes slot 0, so this loop fills slots 1 to 11 and brings the total to
        // twelve.
        for (int i = 0; i < 11; i++)
        {
            DarkletInstance darklet = new DarkletInstance(1);
            darklet.Selected = true;
            darklet.Slot = i + 1;
            AddDarklet(darklet);
        }

        // At this point the inventory has been setup
        // Move on to the team
        DarkletTeamManager.Instance.RefreshTeam(mInventory);

        SaveInventory();
    }

    /// <summary>
    /// The ten type 1 darklets are added first, so they get UIDs 0 to 9. The type 18 darklet gets
    /// UID 10 and the leader gets UID 11.
    /// </summary>
    public void SetPostTutorialInventory()
    {
        mInventory = new List<DarkletInstance>();
        m_currDarkletID = 0;

        for (int i = 2; i < 12; i++)
        {
            DarkletInstance darklet = new DarkletInstance(1);
            darklet.Selected = true;
            darklet.Slot = i;
            AddDarklet(darklet);
        }

        // This darklet fills slot 1, the only slot between the loop's range of 2 to 11 and the
        // leader's slot 0.
        DarkletInstance whiteDarklet = new DarkletInstance(18);
        whiteDarklet.Selected = true;
        whiteDarklet.Slot = 1;
        AddDarklet(whiteDarklet);

        DarkletInstance leaderDarklet = new DarkletInstance(2);
        leaderDarklet.Selected = true;
        leaderDarklet.Slot = 0;
        AddDarklet(leaderDarklet);


        DarkletTeamManager.Instance.RefreshTeam(mInventory);

        // The leader is set and slot 1 is swapped after RefreshTeam, so these override whatever
        // RefreshTeam chose for them.
        DarkletTeamManager.Instance.DarkletLeader = leaderDarklet;
        DarkletTeamManager.Instance.SwapDarklet(1, whiteDarklet);

        SaveInventory();
        SaveInventoryToServer(false);
    }

    /// <summary>
    /// Builds a full team at maximum level: type 3 in slots 0 to 6, type 24 in slots 7 to 10 and
    /// type 59 in slot 11. It then adds one darklet of each type from the gacha groups, saves
    /// locally and syncs with the server.
    /// </summary>
    public void RefreshInventoryWithUnlockGame()
    {

        mInventory = new List<DarkletInstance>();
        m_currDarkletID = 0;

        for (int i = 0; i < 7; i++)
        {
            DarkletInstance darklet = new DarkletInstance(3);
            darklet.Level = ResourcesManager.Instance.GetDarkletType(3).MaxLevel;
            AddDarklet(darklet);
            // Selected and Slot are assigned after AddDarklet, so they are set after darklet.Init
            // has run.
            darklet.Selected = true;
            darklet.Slot = i;
        }

        for (int i = 7; i < 11; i++)
        {
            DarkletInstance darklet = new DarkletInstance(24);
            darklet.Level = ResourcesManager.Instance.GetDarkletType(24).MaxLevel;
            AddDarklet(darklet);
            darklet.Selected = true;
            darklet.Slot = i;
        }

        DarkletInstance fromTheDarkKing = new DarkletInstance(59);
        fromTheDarkKing.Level = ResourcesManager.Instance.GetDarkletType(59).MaxLevel;
        AddDarklet(fromTheDarkKing);
        fromTheDarkKing.Selected = true;
        fromTheDarkKing.Slot = 11;

        // At this point the inventory has been setup
        // Move on to the team
        DarkletTeamManager.Instance.RefreshTeam(mInventory);

		// Records the type IDs already added, so a type that appears in several gacha groups is
		// added only once.
		Dictionary<int,bool> addedWMgachadarklets = new Dictionary<int, bool>();

		for(int i = (int)GachaGroups.FIRE; i <= (int)GachaGroups.WATER; i += 1)
		{
			GachaGroups gachaType = (GachaGroups)i;
			List<DarkletInstance> allDarklets = GachaManager.Instance.GetDarkletsInGachaType(gachaType);

			foreach(DarkletInstance darklet in allDarklets)
			{
				bool added = false;

				// A type already in the dictionary is skipped. New types are flagged New, are not
				// selected and get the next UIDs after the twelve team members.
				if(!addedWMgachadarklets.TryGetValue(darklet.DarkletTypeID,out added))
                {
					if(!added)
					{
						darklet.New = true;
						AddDarklet(darklet);
						addedWMgachadarklets[darklet.DarkletTypeID] = true;
					}
				}
			}
		}

        SaveInventory();
        SaveInventoryToServer(true);
    }

    /// <summary>
    /// Builds the same twelve-darklet list as RefreshInventory but also pushes it to the server
    /// with a sync.
    /// </summary>
    public void SetTutorialInventory()
    {
        mInventory = new List<DarkletInstance>();
        m_currDarkletID = 0;

        DarkletInstance initialDarklet = new DarkletInstance(1);
        initialDarklet.Level = ResourcesManager.Instance.GetDarkletType(1).MaxLevel - 1;
        initialDarklet.Slot = 0;
        initialDarklet.Selected = true;
        initialDarklet.ToNextLevel = PlayerSettings.LevelUpExpReq[(int)initialDarklet.Rank, initialDarklet.Level - 1] - PlayerSettings.XPDarkletSacExp[0] + 1;
        AddDarklet(initialDarklet);

        for(int i = 0; i < 11; i++)
        {
            DarkletInstance darklet = new DarkletInstance(1);
            darklet.Selected = true;
            darklet.Slot = i + 1;
            AddDarklet(darklet);
        }

        DarkletTeamManager.Instance.RefreshTeam(mInventory);

        SaveInventory();
        SaveInventoryToServer(true);
    }
}
