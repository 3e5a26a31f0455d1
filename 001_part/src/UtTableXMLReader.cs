/*
 * Parses the XML form described below into UtTable objects and keeps them by table name for the
 * indexer to return. LoadString builds each table's field lists from its fields attribute, then
 * turns each R element into a row by running every field's attribute text through Parse. Loading
 * again adds to the same store, and a table whose name is already loaded replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

// The tables' XML form (this project's own):
//   <Tables>
//     <Table name="tnName" fields="tfA:int tfB:string tfC:float tfD:Vector3 tfE:string[]">
//       <R tfA="1" tfB="text" tfC="0.5" tfD="1,2,3" tfE="x|y|z"/>
//     </Table>
//   </Tables>
// Each field is typed int, float, string or Vector3 ("x,y,z"), or an array of one ("[]", elements split by "|").
// A field a record leaves out holds 0, "", the zero vector or an empty array.
public class UtTableXMLReader
{
    private Dictionary<string, UtTable> mTables = new Dictionary<string, UtTable>();

    /// <summary>
    /// Returns null rather than throwing for a name that was never loaded.
    /// </summary>
    public UtTable this[string inTableName]
    {
        get
        {
            UtTable table;
            return mTables.TryGetValue(inTableName, out table) ? table : null;
        }
    }

    public void LoadString(string inXML)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(inXML);
        foreach (XmlElement tableNode in doc.DocumentElement.GetElementsByTagName("Table"))
        {
            UtTable table = new UtTable();
            // Each space-separated entry must have the form name:type.
            foreach (string field in tableNode.GetAttribute("fields").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nameType = field.Split(':');
                table.mFieldNames.Add(nameType[0]);
                table.mFieldTypes.Add(nameType[1]);
            }
            foreach (XmlElement recordNode in tableNode.GetElementsByTagName("R"))
            {
                object[] row = new object[table.mFieldNames.Count];
                for (int i = 0; i < row.Length; i++)
                {
                    // A missing attribute reads as an empty string, which Parse turns into the
                    // default value for the field's type.
                    row[i] = Parse(table.mFieldTypes[i], recordNode.GetAttribute(table.mFieldNames[i]));
                }
                table.mRows.Add(row);
            }
            mTables[tableNode.GetAttribute("name")] = table;
        }
    }

    private static object Parse(string inType, string inText)
    {
        if (inType.EndsWith("[]"))
        {
            string elementType = inType.Substring(0, inType.Length - 2);
            string[] parts = inText.Length == 0 ? new string[0] : inText.Split('|');
            // The element type is found by parsing an empty string, so the array is typed: a field
            // int[] with "1|2" gives an int[] holding 1 and 2, and an empty attribute gives an
            // empty int[].
            Array values = Array.CreateInstance(Parse(elementType, "").GetType(), parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                values.SetValue(Parse(elementType, parts[i]), i);
            }
            return values;
        }
        switch (inType)
        {
            case "int":
                return inText.Length == 0 ? 0 : int.Parse(inText, CultureInfo.InvariantCulture);
            case "float":
                return inText.Length == 0 ? 0f : float.Parse(inText, CultureInfo.InvariantCulture);
            case "Vector3":
                if (inText.Length == 0)
                {
                    return Vector3.zero;
                }
                // The text needs at least three comma-separated numbers; "1,2,3" gives (1, 2, 3),
                // and any parts after the third are ignored.
                string[] xyz = inText.Split(',');
                return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
            // Any other type name, string included, keeps the raw text.
            default:
                return inText;
        }
    }
}
