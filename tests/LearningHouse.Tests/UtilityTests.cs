// The utility layer: tables from XML, resources from data/, timers.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UtilityTests : EngineTest
{
    /// <summary>
    /// Fields are declared as name:type, array values are split by "|" and vector parts by commas.
    /// The second record leaves most fields out.
    /// </summary>
    private const string Xml =
        "<Tables><Table name=\"tnParts\" fields=\"tfID:int tfName:string tfScale:float tfGeo:string[] tfOffset:Vector3[]\">" +
        "<R tfID=\"7\" tfName=\"Hat\" tfScale=\"0.5\" tfGeo=\"HatA|HatB\" tfOffset=\"1,2,3|4,5,6\"/>" +
        "<R tfID=\"9\" tfName=\"Top\"/>" +
        "</Table></Tables>";

    [Fact]
    public void TableReadsTypedAndArrayFieldsAndStepsRecords()
    {
        UtTableXMLReader reader = new UtTableXMLReader();
        reader.LoadString(Xml);
        UtTable table = reader["tnParts"];

        // A missing table gives null, and a missing field gives index -1.
        Assert.Null(reader["tnMissing"]);
        Assert.Equal(-1, table.GetFieldIndex("tfMissing"));
        Assert.Equal(2, table.GetRecordCount());
        Assert.Equal(0.5f, table.GetValue<float>(table.GetFieldIndex("tfScale"), 0));
        // FindRecord takes a start record, a field and a value; it returns the record index, here
        // 1, or -1 when nothing matches.
        Assert.Equal(1, table.FindRecord(0, table.GetFieldIndex("tfName"), "Top"));
        Assert.Equal(-1, table.FindRecord(0, table.GetFieldIndex("tfName"), "Hair"));

        // The record is a cursor on record 0, read by field name or index.
        UtTable.Record rec = new UtTable.Record(table, 0);
        int geo = table.GetFieldIndex("tfGeo");
        Assert.Equal(7, (int)rec["tfID"]);
        Assert.Equal(2, rec.GetArraySize(geo));
        Assert.Equal("HatB", rec.GetArrayElementValue<string>(geo, 1));
        Assert.Equal(new Vector3(4, 5, 6), rec.GetArray<Vector3>(table.GetFieldIndex("tfOffset"))[1]);
        // ++ moves the cursor to the next record. Record 1 has no tfGeo, so its array size is 0,
        // and a step past the last record makes Exists false.
        rec++;
        Assert.True(rec.Exists());
        Assert.Equal("Top", rec.GetValue<string>(table.GetFieldIndex("tfName")));
        Assert.Equal(0, rec.GetArraySize(geo));
        rec++;
        Assert.False(rec.Exists());

        UtTable copy = new UtTable();
        // Only the field definitions are copied, then record 1 is added, so enumerating the copy
        // yields just "Top".
        copy.AppendFields(table);
        copy.AddRecord(table.GetRecord(1));
        List<string> names = new List<string>();
        foreach (UtTable.Record r in copy)
            names.Add((string)r["tfName"]);
        Assert.Equal(new[] { "Top" }, names);
    }

    [Fact]
    public void ResourceLoadsCompleteOnALaterFrameOrError()
    {
        List<string> heard = new List<string>();
        // No callback runs before Host.Step. After one step all three run in request order, and
        // the missing file reports ERROR with its URL.
        RsResourceManager.Load("RS_TEST/Table.xml", (url, ev, progress, file) => heard.Add(ev + ":" + file));
        RsResourceManager.Load("RS_TEST/Missing.xml", (url, ev, progress, file) => heard.Add(ev + ":" + url));
        RsResourceManager.Load("RS_TEST/Bundle.unity3d", (url, ev, progress, file) => heard.Add(ev + ":" + ((AssetBundle)file).Load("Letter", typeof(Texture)).name));
        Assert.Empty(heard);

        Host.Step();

        Assert.Equal(new[] { "COMPLETE:<Tables/>\n", "ERROR:RS_TEST/Missing.xml", "COMPLETE:Letter" }, heard);
        // After loading, the one-argument Load returns the bundle; a bundle never requested gives
        // null.
        Assert.NotNull(RsResourceManager.Load("RS_TEST/Bundle.unity3d"));
        Assert.Null(RsResourceManager.Load("RS_TEST/Other.unity3d"));
    }

    [Fact]
    public void TimerRepeatsInTheFrameLoopUntilStopped()
    {
        int fired = 0;
        // With 100 as the interval, 0.35 s of frames fires the timer 3 times, and Stop prevents
        // any further firing.
        UtTimer timer = new UtTimer(100);
        timer.Elapsed += source => fired++;
        timer.Start();
        Host.Run(0.35f);
        Assert.Equal(3, fired);
        timer.Stop();
        Host.Run(0.5f);
        Assert.Equal(3, fired);
    }
}
