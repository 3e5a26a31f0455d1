// Stand-in for the web service's stores of avatar items (ItemsInStoreData, StoreData and their item records):
// served from AvatarItems.xml beside this file; a loaded store is answered to its target by message.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class ItemsInStoreDataItemsAtStoreItemRelationship
{
    public int ItemId;
}

public class ItemsInStoreDataItemsAtStoreItem
{
    public int ItemId;
    public string IconName;
    public string AssetName;
    public bool SubPart;
    public bool Locked;
    [XmlElement("Category")]
    public CommonInventoryDataItemCategory[] Category;
    [XmlElement("Relationship")]
    public ItemsInStoreDataItemsAtStoreItemRelationship[] Relationship;
    [XmlElement("Texture")]
    public CommonInventoryDataItemTexture[] Texture;
    public CommonInventoryDataItemPart Part;

    public bool IsSubPart()
    {
        return SubPart;
    }

    // The item's data, as its XML, read into a T.
    public T CopyTo<T>()
    {
        XmlRootAttribute root = new XmlRootAttribute("Item");
        StringWriter text = new StringWriter();
        new XmlSerializer(GetType(), root).Serialize(text, this);
        return (T)new XmlSerializer(typeof(T), root).Deserialize(new StringReader(text.ToString()));
    }
}

public class StoreCategoryData
{
    public List<ItemsInStoreDataItemsAtStoreItem> mItems = new List<ItemsInStoreDataItemsAtStoreItem>();
}

public class StoreData
{
    public int mID;
    private Dictionary<int, StoreCategoryData> mCategories = new Dictionary<int, StoreCategoryData>();
    private Dictionary<int, ItemsInStoreDataItemsAtStoreItem> mItems = new Dictionary<int, ItemsInStoreDataItemsAtStoreItem>();

    public StoreData(ItemsInStoreData inData)
    {
        mID = inData.StoreID;
        foreach (ItemsInStoreDataItemsAtStoreItem item in inData.Items)
        {
            mItems[item.ItemId] = item;
            foreach (CommonInventoryDataItemCategory cat in item.Category)
            {
                if (!mCategories.ContainsKey(cat.CategoryId))
                    mCategories[cat.CategoryId] = new StoreCategoryData();
                mCategories[cat.CategoryId].mItems.Add(item);
            }
        }
    }

    public StoreCategoryData FindCategoryData(int inCategoryId)
    {
        StoreCategoryData data;
        return mCategories.TryGetValue(inCategoryId, out data) ? data : null;
    }

    public ItemsInStoreDataItemsAtStoreItem FindItem(int inItemId)
    {
        ItemsInStoreDataItemsAtStoreItem item;
        return mItems.TryGetValue(inItemId, out item) ? item : null;
    }
}

public class ItemsInStoreData
{
    public int StoreID;
    [XmlElement("Item")]
    public ItemsInStoreDataItemsAtStoreItem[] Items;

    public static void Load(int inStoreId, GameObject inTarget)
    {
        ItemsInStoreData data = CommonInventoryData.Read<ItemsInStoreData>().Find(s => s.StoreID == inStoreId);
        inTarget.SendMessage("OnStoreLoaded", new StoreData(data));
    }
}
