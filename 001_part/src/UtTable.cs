/*
 * Stores rows as object arrays indexed by field position, with field names and type strings kept
 * in parallel lists that UtTableXMLReader fills. Record is a light cursor made of a table and a
 * row index: it reads values by field name or position, converts them to the requested type, and
 * can be stepped with ++ and checked with Exists. A row is copied into another table by calling
 * AppendFields with the source table, then AddRecord, which clones the source row's value array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A table of typed fields (int, float, string, Vector3, or an array of one of these) and records.
public class UtTable : IEnumerable<UtTable.Record>
{
    public class Record
    {
        private UtTable mTable;
        private int mIndex;

        public Record(Record inRecord)
        {
            mTable = inRecord.mTable;
            mIndex = inRecord.mIndex;
        }

        public Record(UtTable inTable, int inIndex)
        {
            mTable = inTable;
            mIndex = inIndex;
        }

        public UtTable pTable { get { return mTable; } }

        /// <summary>
        /// The name is looked up through GetFieldIndex, so an unknown name gives -1 and the array
        /// access throws.
        /// </summary>
        public object this[string inField]
        {
            get { return mTable.mRows[mIndex][mTable.GetFieldIndex(inField)]; }
        }

        /// <summary>
        /// A Record can point past the last row, for example after ++ on the final one, so check
        /// this before reading.
        /// </summary>
        public bool Exists()
        {
            return mIndex >= 0 && mIndex < mTable.GetRecordCount();
        }

        /// <summary>
        /// This returns a new Record rather than moving this one, so any copy held elsewhere keeps
        /// its row.
        /// </summary>
        public static Record operator ++(Record inRecord)
        {
            return new Record(inRecord.mTable, inRecord.mIndex + 1);
        }

        public T GetValue<T>(int inField)
        {
            return mTable.GetValue<T>(inField, mIndex);
        }

        public int GetArraySize(int inField)
        {
            // This only works for array-typed fields, whose stored value is the typed array that
            // UtTableXMLReader.Parse creates.
            return ((Array)mTable.mRows[mIndex][inField]).Length;
        }

        public T GetArrayElementValue<T>(int inField, int inElement)
        {
            return Convert<T>(((Array)mTable.mRows[mIndex][inField]).GetValue(inElement));
        }

        public T[] GetArray<T>(int inField)
        {
            Array values = (Array)mTable.mRows[mIndex][inField];
            T[] result = new T[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = Convert<T>(values.GetValue(i));
            }
            return result;
        }

        internal object[] pValues { get { return mTable.mRows[mIndex]; } }
    }

    internal List<string> mFieldNames = new List<string>();
    internal List<string> mFieldTypes = new List<string>();
    internal List<object[]> mRows = new List<object[]>();

    public int GetFieldIndex(string inField)
    {
        return mFieldNames.IndexOf(inField);
    }

    public int GetRecordCount()
    {
        return mRows.Count;
    }

    public T GetValue<T>(int inField, int inRecord)
    {
        return Convert<T>(mRows[inRecord][inField]);
    }

    /// <summary>
    /// The scan starts at inStart and compares with object.Equals, so inValue must be the same
    /// boxed type as the stored value: an int 3 does not match a stored float 3f. It returns -1
    /// when no row matches.
    /// </summary>
    public int FindRecord(int inStart, int inField, object inValue)
    {
        for (int i = inStart; i < mRows.Count; i++)
        {
            if (object.Equals(mRows[i][inField], inValue))
            {
                return i;
            }
        }
        return -1;
    }

    public Record GetRecord(int inRecord)
    {
        return new Record(this, inRecord);
    }

    public void AppendFields(UtTable inTable)
    {
        mFieldNames.AddRange(inTable.mFieldNames);
        mFieldTypes.AddRange(inTable.mFieldTypes);
    }

    /// <summary>
    /// The row is appended as it is, so its value order must match this table's fields, as it does
    /// after AppendFields from the source table. The clone is shallow, so array values inside it
    /// are still shared.
    /// </summary>
    public void AddRecord(Record inRecord)
    {
        mRows.Add((object[])inRecord.pValues.Clone());
    }

    public IEnumerator<Record> GetEnumerator()
    {
        for (int i = 0; i < mRows.Count; i++)
        {
            yield return new Record(this, i);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// A value already of type T is cast directly; otherwise ChangeType converts it with the
    /// invariant culture, so a stored int 5 read as float gives 5f, and a value that cannot be
    /// converted throws.
    /// </summary>
    private static T Convert<T>(object inValue)
    {
        if (inValue is T)
        {
            return (T)inValue;
        }
        return (T)System.Convert.ChangeType(inValue, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }
}
