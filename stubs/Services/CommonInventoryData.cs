// Stand-in for the web service's inventory of the child's avatar items (CommonInventoryData and its item records):
// served from AvatarItems.xml beside this file (copied to the output). Locked is the store's flag, not inventory data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class CommonInventoryDataItemCategory
{
    public int CategoryId;
}

public class CommonInventoryDataItemRelationship
{
    public int ItemId;
}

public class CommonInventoryDataItemTexture
{
    public string TextureTypeName;
    public string TextureName;
    public float? OffsetX;
    public float? OffsetY;
}

public class CommonInventoryDataItemPart
{
    public string IconName;
    public string Geometry2;
}

public class CommonInventoryDataItem
{
    public int? ItemId;
    public string IconName;
    public string AssetName;
    public bool SubPart;
    [XmlIgnore]
    public bool Locked;
    [XmlElement("Category")]
    public CommonInventoryDataItemCategory[] Category;
    [XmlElement("Relationship")]
    public CommonInventoryDataItemRelationship[] Relationship;
    [XmlElement("Texture")]
    public CommonInventoryDataItemTexture[] Texture;
    public CommonInventoryDataItemPart Part;

    public bool IsSubPart()
    {
        return SubPart;
    }

    public CommonInventoryDataItemTexture FindTextureByTypeName(string inTypeName)
    {
        return Texture == null ? null : Array.Find(Texture, t => t.TextureTypeName == inTypeName);
    }

    public string GetTextureName(string inTypeName)
    {
        CommonInventoryDataItemTexture texture = FindTextureByTypeName(inTypeName);
        return texture == null ? "" : texture.TextureName;
    }

    public string GetTextureNameNoPath(string inTypeName)
    {
        string name = GetTextureName(inTypeName);
        return name.Substring(name.LastIndexOf('/') + 1);
    }
}

public class CommonInventoryData
{
    [XmlElement("Item")]
    public CommonInventoryDataItem[] Items;

    private static CommonInventoryData mInstance;

    public static CommonInventoryData pInstance
    {
        get
        {
            if (mInstance == null)
                mInstance = Read<CommonInventoryData>()[0];
            return mInstance;
        }
    }

    public CommonInventoryDataItem FindItem(int inItemId)
    {
        return Array.Find(Items, i => i.ItemId == inItemId);
    }

    public CommonInventoryDataItem[] GetItems(int inCategoryId)
    {
        return Array.FindAll(Items, i => Array.Exists(i.Category, c => c.CategoryId == inCategoryId));
    }

    // Each element of AvatarItems.xml named like the type, read as one.
    internal static List<T> Read<T>()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(AppContext.BaseDirectory, "Services", "AvatarItems.xml"));
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        List<T> found = new List<T>();
        foreach (XmlNode node in doc.DocumentElement.SelectNodes(typeof(T).Name))
            found.Add((T)serializer.Deserialize(new XmlNodeReader(node)));
        return found;
    }
}
