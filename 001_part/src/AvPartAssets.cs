/*
 * Builds the avatar part catalogue, either from a chain of store loads or from an XML master
 * table. Awake creates one AvPart per type name and one SharedStyle per shared-style name when the
 * inspector arrays are empty, and allocates one slot per entry of _AvPartTypeList. When mUseDB is
 * set, Start requests the store at mStoreIDs[0], and OnStoreLoaded steps through mStoreIDs one at
 * a time, collecting items per part type; on the last store, AddDefaultItems merges inventory
 * items and turns each list into variations or styles. Otherwise the master table handler fills
 * part records, variations and style lists. Static lookups go through a single instance that is
 * created on demand.
 */
using System;
using System.Collections.Generic;

public class AvPartAssets : UnityEngine.MonoBehaviour
{
    public AvPart[] _PartInfo;
    public AvPart.SharedStyle[] _SharedStyles;
    /// <summary>
    /// The index of each name here is the pidx used with mDBItemList by AddStoreItems,
    /// AddDefaultItems and IsInList, and Awake sizes mDBItemList from this length.
    /// </summary>
    public string[] _AvPartTypeList = new string[]{ "Eyes", "Mouth", "Skin",  "Feet", "Hair", "Hat", "Head", "Legs", "Top", "Wing", "Tail" };

    /// <summary>
    /// Only consulted in Start when mUseDB is false.
    /// </summary>
    public bool _LoadMasterTable = true;

    /// <summary>
    /// Stays null until MasterTableLoadEventHandler gets COMPLETE, so GetPartRecord and
    /// GetPartTable return null before then.
    /// </summary>
    UtTableXMLReader mMasterTables;

    /// <summary>
    /// Set in Awake; GetInstance creates a new GameObject when it is null.
    /// </summary>
    static AvPartAssets mInstance;

    /// <summary>
    /// Position in mStoreIDs of the store that OnStoreLoaded is currently waiting for.
    /// </summary>
    int mCurStoreIdx;
    public static bool mUseDB = true;
    /// <summary>
    /// Must be assigned and non-empty before Start runs with mUseDB true, because Start reads
    /// mStoreIDs[0].
    /// </summary>
    public static int [] mStoreIDs;
    /// <summary>
    /// One list per entry of _AvPartTypeList; Start creates the lists only when mUseDB is true, so
    /// the pidx-based methods depend on that path.
    /// </summary>
    public List<DBItem>[] mDBItemList;
    /// <summary>
    /// Set true in Start before the first store load and set false in AddDefaultItems.
    /// </summary>
    public static bool mIsLoading = false;

    /// <summary>
    /// Pairs a top-level item with its related items, resolved into CommonInventoryDataItem form.
    /// </summary>
    public class DBItem
    {
        public CommonInventoryDataItem _Item;
        public CommonInventoryDataItem[] _SubItems;

        public DBItem(CommonInventoryData idata, CommonInventoryDataItem item)
        {
            _Item = item;
            // _SubItems stays null without relationships; a related item that cannot be found
            // leaves a null slot, so the array keeps one slot per relationship, in order.
            if (item.Relationship != null && item.Relationship.Length > 0)
            {
                _SubItems = new CommonInventoryDataItem[item.Relationship.Length];
                int subIdx = 0;
                foreach (CommonInventoryDataItemRelationship rs in item.Relationship)
                {
                    _SubItems[subIdx] = idata.FindItem(rs.ItemId);
                    if (_SubItems[subIdx] == null)
                        UtDebug.LogError(rs.ItemId + " not found in parent group " + item.IconName);
                    subIdx++;
                }
            }
        }

        public DBItem(StoreData sdata, ItemsInStoreDataItemsAtStoreItem item)
        {
            // The store item is copied into the inventory item type so both constructors give the
            // same shape, and Locked is then set separately from the source.
            CommonInventoryDataItem ciitem = item.CopyTo<CommonInventoryDataItem>();
            ciitem.Locked = item.Locked;
            _Item = ciitem;
            
            if (item.Relationship != null && item.Relationship.Length > 0)
            {
                _SubItems = new CommonInventoryDataItem[item.Relationship.Length];
                int subIdx = 0;
                foreach (ItemsInStoreDataItemsAtStoreItemRelationship rs in item.Relationship)
                {
                    ItemsInStoreDataItemsAtStoreItem ssi = sdata.FindItem(rs.ItemId);
                    if (ssi != null)
                    {
                        ciitem = ssi.CopyTo<CommonInventoryDataItem>();
                        ciitem.Locked = ssi.Locked;
                        _SubItems[subIdx] = ciitem;
                    }
                    else
                        UnityEngine.Debug.LogError(rs.ItemId + " not found in parent group " + item.IconName);
                    subIdx++;
                }
            }
        }

        /// <summary>
        /// Returns the type of the first category that AvatarData maps to a non-empty name; with
        /// categories [A, B] where A maps to "" and B to "Hair", it returns "Hair". If none match,
        /// it logs and returns empty.
        /// </summary>
        public string GetItemPartType(CommonInventoryDataItem item)
        {
            CommonInventoryDataItemCategory[] catRel = item.Category;
            if (catRel != null && catRel.Length > 0)
            {
                foreach (CommonInventoryDataItemCategory cat in catRel)
                {
                    string itemType = AvatarData.GetPartType(cat.CategoryId);
                    if (itemType.Length > 0)
                        return itemType;
                }
            }

            UtDebug.LogError(" Item is not one of the avatar part type");
            return string.Empty;
        }
    };

    public void Awake()
    {
        mInstance = this;
        // Populate PartInfo if no array is given
        if (_PartInfo == null && AvPart.mTypeNames != null)
        {
            _PartInfo = new AvPart[AvPart.mTypeNames.Length];
            for (int pidx = 0; pidx < AvPart.mTypeNames.Length; pidx++)
            {
                _PartInfo[pidx] = new AvPart();
                _PartInfo[pidx]._Name = AvPart.mTypeNames[pidx];
            }
        }

        // Populate shared style info if no array is given
        if (_SharedStyles == null && AvPart.mSharedStyleNames != null)
        {
            _SharedStyles = new AvPart.SharedStyle[AvPart.mSharedStyleNames.Length];
            for (int sidx = 0; sidx < AvPart.mSharedStyleNames.Length; sidx++)
            {
                _SharedStyles[sidx] = new AvPart.SharedStyle();
                _SharedStyles[sidx]._Name = AvPart.mSharedStyleNames[sidx];
            }
        }

        // Only the array is allocated here; Start fills it with lists.
        mDBItemList = new List<DBItem>[_AvPartTypeList.Length];
    }


    /// <summary>
    /// Linear scan used to skip duplicates, so an item already collected from an earlier store or
    /// from the inventory is added once per part type.
    /// </summary>
    bool IsInList(int itemID, int pidx)
    {
        foreach(DBItem dbi in mDBItemList[pidx])
        {
            if(itemID == dbi._Item.ItemId)
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Appends the store's top-level items in the category for part type pidx; sub-parts are
    /// skipped because they are reached through a parent's relationships.
    /// </summary>
    void AddStoreItems(StoreData sdata, int pidx)
    {
        string inPartName = _AvPartTypeList[pidx];

        int catID = AvatarData.GetCategoryID(inPartName);
        // A category ID of 0 is treated as no category for the name.
        if (catID == 0)
        {
            UtDebug.LogError("Cannot find category ID for " + inPartName);
            return;
        }

        StoreCategoryData scd = sdata.FindCategoryData( catID );
        if (scd == null || scd.mItems == null)
        {
            UtDebug.LogError("Store doesnt have item in category :" + inPartName);
            return;
        }


        foreach (ItemsInStoreDataItemsAtStoreItem item in scd.mItems)
        {
            if (!item.IsSubPart() && !IsInList(item.ItemId, pidx))
                mDBItemList[pidx].Add(new DBItem(sdata, item));
        }
    }
    
    /// <summary>
    /// Adds inventory items not already collected, then turns the whole list into variations on the
    /// AvPart of that name. If no AvPart has that name, the items become styles on the SharedStyle
    /// of that name instead. The list is cleared at the end.
    /// </summary>
    public void AddDefaultItems(int pidx)
    {
        string inPartName = _AvPartTypeList[pidx];

        int catID = AvatarData.GetCategoryID(inPartName);
        if (catID == 0)
        {
            UtDebug.LogError("Cannot find category ID for " + inPartName);
            return;
        }           

        if (CommonInventoryData.pInstance != null)
        {
            CommonInventoryDataItem[] icd = CommonInventoryData.pInstance.GetItems(catID);
            if (icd != null)
            {
                foreach (CommonInventoryDataItem item in icd)
                {
                    // ItemId is nullable here, and .Value throws if an inventory item has no ID.
                    if (!item.IsSubPart() && !IsInList(item.ItemId.Value, pidx))
                        mDBItemList[pidx].Add(new DBItem(CommonInventoryData.pInstance, item));
                }
            }
        }
        
        AvPart avp = GetPartData(inPartName);
        if (avp != null)
        {
            avp._MeshSwapEnabled = AvatarData.IsMeshSwap(inPartName);
            avp._IsReady = true;
            foreach (DBItem dbis in mDBItemList[pidx])
            {
                // Overwritten on every pass, so after the loop it holds the last item in the list.
                avp.pPartItem = dbis._Item;
                AvPart.Variation aVar = avp.AddVariation(dbis._Item);
                aVar._Type = inPartName;
                aVar.AddStyle(dbis);
            }
        }
        else
        {
            AvPart.SharedStyle asv = GetSharedStyle(inPartName);
            if (asv != null)
            {
                foreach (DBItem dbis in mDBItemList[pidx])
                    asv.AddStyle(dbis);
            }
        }
        
        // Clearing after processing means a later call for the same pidx starts from an empty
        // list.
        mDBItemList[pidx].Clear();
        mIsLoading = false;
    }
    
    /// <summary>
    /// Ignores a loaded store whose ID is not the one being waited for. For example, with mStoreIDs
    /// = {10, 20}, store 10 only collects items and then store 20 is requested. When store 20
    /// arrives, each type collects its items and is then finalized.
    /// </summary>
    public void OnStoreLoaded(StoreData sd)
    {
        if (sd.mID == mStoreIDs[mCurStoreIdx])
        {
            for (int pidx = 0; pidx < _AvPartTypeList.Length; pidx++)
            {
                AddStoreItems(sd, pidx);

                // On the last store, AddDefaultItems runs right after each type's store items are
                // added, so the list already holds items from every store in the chain.
                if (mCurStoreIdx == mStoreIDs.Length - 1)
                    AddDefaultItems(pidx);
            }

            // Ends the chain after the last store, so no further load is requested.
            if (mCurStoreIdx == mStoreIDs.Length-1)
                return;

            mCurStoreIdx++;
            ItemsInStoreData.Load(mStoreIDs[mCurStoreIdx], gameObject);
        }
    }

    public void Start()
    {
        if (mUseDB)
        {
            for(int iidx = 0; iidx < mDBItemList.Length; iidx++)
                mDBItemList[iidx] = new List<DBItem>();

            mCurStoreIdx = 0;
            mIsLoading = true;
            // Only the first store is requested here; OnStoreLoaded requests each one after it.
            ItemsInStoreData.Load(mStoreIDs[0], gameObject);
        }
        else if (_LoadMasterTable)
            RsResourceManager.Load("RS_SHARED/TbAvatarParts.xml", new RsResourceEventHandler( MasterTableLoadEventHandler ) );
    }

    /// <summary>
    /// Reads tnAvatarMaster. A record whose tfPart names an AvPart has the rows of its tfTable
    /// added as variations. A record that names a SharedStyle instead gets its tfTable as the style
    /// list. Events other than COMPLETE and ERROR are ignored.
    /// </summary>
    public void MasterTableLoadEventHandler( string inURL, RsResourceLoadEvent inEvent, float inProgress, System.Object inObject )
    {
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            mMasterTables = new UtTableXMLReader();
            mMasterTables.LoadString((string)inObject);
            UtTable mt = mMasterTables["tnAvatarMaster"];
            if (mt != null)
            {
                foreach (UtTable.Record rec in mt)
                {
                    string avpName = (string)rec["tfPart"];
                    AvPart avp = GetPartData(avpName);
                    if (avp != null)
                    {
                        avp.pPartRecord = rec;
                        // Any non-zero tfMeshSwap value enables mesh swapping.
                        avp._MeshSwapEnabled = ((int)rec["tfMeshSwap"] == 0) ? false : true;

                        string tableName = (string)rec["tfTable"];
                        if (tableName != null)
                        {
                            UtTable ptable = mMasterTables[tableName];
                            if (ptable != null)
                            {
                                foreach (UtTable.Record prec in ptable)
                                {
                                    AvPart.Variation aVar = avp.AddVariation(prec);
                                    if (aVar != null)
                                    {
                                        aVar._Type = avpName;
                                        string tableStyleName = (string)prec["tfStyles"];
                                        if (tableStyleName != null)
                                        {
                                            UtTable styleListTable = mMasterTables[tableStyleName];
                                            if (styleListTable != null)
                                                aVar.pStyleListRec = new UtTable.Record(styleListTable, 0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        AvPart.SharedStyle ssc = GetSharedStyle(avpName);
                        if (ssc != null)
                        {
                            string tableName = (string)rec["tfTable"];
                            if (tableName != null)
                            {
                                UtTable styleListTable = mMasterTables[tableName];
                                if (styleListTable != null)
                                    ssc.pStyleListRec = new UtTable.Record(styleListTable, 0);
                            }
                        }
                    }
                }
            }
        }
        if (inEvent == RsResourceLoadEvent.ERROR)
        {
            UtDebug.LogError("MasterTableLoadEventHandler ERROR!!");
        }
    }

    /// <summary>
    /// Returns 0 for members and 1 for everyone else.
    /// </summary>
    static internal int GetUnlockLevel()
    {
        if (SubscriptionInfo.pIsMember)
            return 0;
        else
            return 1;
    }

    // As a convenience, Keep internal pointer and return it.
    static internal AvPartAssets GetInstance()
    {
        // Adding the component runs its Awake at once, which sets mInstance, so the return below
        // yields the new component.
        if (mInstance == null)
        {
            UnityEngine.GameObject aGO = new UnityEngine.GameObject("AvatarAssets");
            aGO.AddComponent("AvPartAssets");
        }

        return mInstance;
    }

    static public UtTable.Record GetPartRecord(string inPartName)
    {
        if (GetInstance().mMasterTables != null)
        {
            UtTable mt = GetInstance().mMasterTables["tnAvatarMaster"];
            if (mt != null)
            {
                // Searches the tfPart column from row 0 for an exact match; -1 means no record was
                // found.
                int foundIndx = mt.FindRecord(0, mt.GetFieldIndex("tfPart"), inPartName);
                if (foundIndx != -1)
                    return mt.GetRecord(foundIndx);
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves the part's tfTable name against the master tables; returns null if the part, the
    /// name or the table is missing.
    /// </summary>
    static public UtTable GetPartTable(string inPartName)
    {
        UtTable.Record parRec = GetPartRecord(inPartName);

        if (parRec != null)
        {
            string tableName = (string)parRec["tfTable"];
            if (tableName != null)
                return GetInstance().mMasterTables[tableName];
        }
        return null;
    }
    
    /// <summary>
    /// Linear search by _Name, where the first match wins, so a duplicate name hides later entries.
    /// </summary>
    static public AvPart GetPartData(string inPartName)
    {
        AvPartAssets asa = GetInstance();
        if (asa._PartInfo != null)
        {
            foreach (AvPart avp in asa._PartInfo)
            {
                if (avp._Name == inPartName)
                    return avp;
            }
        }

        return null;
    }
    
    static public AvPart GetPartData(int inPartIndex)
    {
        AvPartAssets asa = GetInstance();
        // The index must be non-negative; an index at or past the array length returns null.
        if (asa._PartInfo != null && inPartIndex < asa._PartInfo.Length)
        {
            return asa._PartInfo[inPartIndex];
        }

        return null;
    }

    /// <summary>
    /// Linear search by _Name over the shared styles, where the first match wins.
    /// </summary>
    static public AvPart.SharedStyle GetSharedStyle(string inStyleName)
    {
        AvPartAssets asa = GetInstance();
        if (asa._SharedStyles != null)
        {
            foreach (AvPart.SharedStyle asv in asa._SharedStyles)
            {
                if (asv._Name == inStyleName)
                    return asv;
            }
        }

        return null;
    }
    
    static public AvPart.SharedStyle GetSharedStyle(int inStyleIndex)
    {
        AvPartAssets asa = GetInstance();
        // The index must be non-negative; an index at or past the array length returns null.
        if (asa._SharedStyles != null && inStyleIndex < asa._SharedStyles.Length)
        {
            return asa._SharedStyles[inStyleIndex];
        }

        return null;
    }
}
