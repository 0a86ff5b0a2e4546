/*
 * Persists recently used Azure connection strings as SOAP-formatted XML files under the Talsaro
 * configuration directory; for the viewer, it also keeps recent Talsaro home paths with their
 * connection strings. Each Update or Delete call edits an in-memory array, moves the chosen item
 * to the front, trims the list to MaxHisotry entries and writes the whole object back with
 * SaveSetting. The static GetCurrent factories build an instance, whose constructor fixes the file
 * path, and then call RestoreSetting to copy saved histories in. SettingsBinder limits reading to
 * a fixed set of types. Any read or write failure leaves the current arrays unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using static System.FormattableString;

namespace Talsaro.App.DaldaVik;

[Serializable]
public class AzureInfo
{
    public static readonly string ENGINEER_FILE_NAME = "AzureInfos.xml";

    /// <summary>
    /// Upper bound on entries kept in each history array; AzureInputHistory applies the same bound.
    /// </summary>
    public static readonly int MaxHisotry = 10;

    public AzureInfo()
    {
        // Starts empty, so a missing or unreadable file yields an empty history rather than null.
        this.ConnectStringHistory = Array.Empty<string>();
        this.xmlFilePath = System.IO.Path.Combine(
            Common.Define.GetTalsaroConfDir(),
            Common.Define.ENGINEER_NAME,
            AzureInfo.ENGINEER_FILE_NAME);
    }

    public string[] ConnectStringHistory { get; protected set; }

    /// <summary>
    /// Excluded from serialization, so a deserialized object carries no path of its own;
    /// RestoreSetting therefore copies only the histories into this instance and keeps the path the
    /// constructor set.
    /// </summary>
    [NonSerialized]
    protected string xmlFilePath = string.Empty;

    public void UpdateConnectStringHistory(string newConnectString)
    {
        List<string> historyList = new(this.ConnectStringHistory);

        var findIndex = historyList.FindIndex(i =>
        {
            return i == newConnectString;
        });

        // A repeat is removed from its old spot so it can be reinserted at the front. The oldest,
        // last entry is dropped only when the item is new and the array is full. Example: with 10
        // entries and a new string, index 9 goes and the count stays at 10; with an existing
        // string at index 3, that entry moves to index 0.
        if (findIndex != -1)
        {
            historyList.RemoveAt(findIndex);
        }
        else if (MaxHisotry <= this.ConnectStringHistory.Length)
        {
            historyList.RemoveAt(this.ConnectStringHistory.Length - 1);
        }

        historyList.Insert(0, newConnectString);

        this.ConnectStringHistory = historyList.ToArray();

        // Every change is written to disk at once, and a failed write is swallowed.
        this.SaveSetting();
    }

    public virtual void RestoreSetting()
    {
        AzureInfo? info = null;
        try
        {
            using var fs = System.IO.File.OpenRead(this.xmlFilePath);
            // The binder restricts which types the SOAP stream may name; an unlisted type throws
            // inside the try and leaves the history empty.
            SoapFormatter info_deserializer = new() { Binder = new SettingsBinder() };
            info = (AzureInfo)info_deserializer.Deserialize(fs)!;
            this.ConnectStringHistory = info.ConnectStringHistory;
        }
        catch
        {
            /*無黙視原有狀態,執行個體為空的AzureInfo**/
        }
    }

    public virtual void SaveSetting()
    {
        try
        {
            using var fs = System.IO.File.Create(this.xmlFilePath);
            SoapFormatter xmlSerializer = new();
            xmlSerializer.Serialize(fs, this);
        }
        catch
        {
            /*無黙視原有狀態**/
        }
    }

    public static AzureInfo GetCurrentAzureInfo()
    {
        AzureInfo info = new();
        info.RestoreSetting();
        return info;
    }

    /// <summary>
    /// Resolves type names by FullName only, ignoring assemblyName, and returns a type solely from
    /// AllowedTypes; any other name raises SerializationException.
    /// </summary>
    protected sealed class SettingsBinder : SerializationBinder
    {
        private static readonly Type[] AllowedTypes = { typeof(AzureInfo), typeof(AzureInputHistory), typeof(AzureInput), typeof(AzureInput[]), typeof(string), typeof(string[]) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (var t in AllowedTypes)
            {
                if (t.FullName == typeName)
                {
                    return t;
                }
            }

            throw new SerializationException(Invariant($"Unexpected type: {typeName}"));
        }
    }
}

[Serializable]
public class AzureInputHistory : AzureInfo
{
    public AzureInputHistory()
        : base()
    {
        this.TalsaroHomeHistory = Array.Empty<AzureInput>();
        // Replaces the path set by the base constructor, so this class reads and writes its own
        // file under the viewer directory instead of the engineer one.
        this.xmlFilePath = System.IO.Path.Combine(
            Common.Define.GetTalsaroConfDir(),
            Common.Define.VIEWER_NAME,
            AzureInputHistory.VIEWER_FILE_NAME);
    }

    public AzureInput[] TalsaroHomeHistory { get; protected set; }

    public static readonly string VIEWER_FILE_NAME = "AzureInputHistory.xml";

    public void UpdateTalsaroHomeHistory(string path, string connStr)
    {
        List<AzureInput> HistoryList = new(this.TalsaroHomeHistory);

        // Entries are matched by Path alone, so saving an existing path with a new connection
        // string replaces the old pair and moves it to the front.
        var findIndex = HistoryList.FindIndex(i =>
        {
            return i.Path == path;
        });

        if (findIndex != -1)
        {
            HistoryList.RemoveAt(findIndex);
        }
        else if (AzureInfo.MaxHisotry <= this.TalsaroHomeHistory.Length)
        {
            HistoryList.RemoveAt(this.TalsaroHomeHistory.Length - 1);
        }

        HistoryList.Insert(0, new AzureInput()
        {
            Path = path,
            ConnectString = connStr,
        });

        this.TalsaroHomeHistory = HistoryList.ToArray();

        this.SaveSetting();
    }

    public void DeleteTalsaroHomeHistory(string path)
    {
        List<AzureInput> HistoryList = new(this.TalsaroHomeHistory);

        var findIndex = HistoryList.FindIndex(i =>
        {
            return i.Path == path;
        });

        if (findIndex != -1)
        {
            HistoryList.RemoveAt(findIndex);
        }

        // The array is saved even when the path was not found and nothing changed.
        this.TalsaroHomeHistory = HistoryList.ToArray();

        this.SaveSetting();
    }

    public override void SaveSetting()
    {
        try
        {
            using var fs = System.IO.File.Create(this.xmlFilePath);
            SoapFormatter xmlSerializer = new();
            xmlSerializer.Serialize(fs, this);
        }
        catch
        {
            /*無黙視原有狀態**/
        }
    }

    public override void RestoreSetting()
    {
        AzureInputHistory? info = null;
        try
        {
            using var fs = System.IO.File.OpenRead(this.xmlFilePath);
            SoapFormatter info_deserializer = new() { Binder = new SettingsBinder() };
            // Throws if the file holds an object that is not an AzureInputHistory, and the catch
            // then leaves both arrays as they were.
            info = (AzureInputHistory)info_deserializer.Deserialize(fs)!;
            // Both histories come from this one file, so the connection-string history here is
            // separate from the one stored by AzureInfo.
            this.ConnectStringHistory = info.ConnectStringHistory;
            this.TalsaroHomeHistory = info.TalsaroHomeHistory;
        }
        catch
        {
            /*無黙視原有狀態,執行個體為空的AzureInfo**/
        }
    }

    public static AzureInputHistory GetCurrentAzureInputHistory()
    {
        AzureInputHistory info = new();
        info.RestoreSetting();
        return info;
    }
}

[Serializable]
public class AzureInput : IEquatable<AzureInput>
{
    public AzureInput()
    {
        this.Path = string.Empty;
        this.ConnectString = string.Empty;
    }

    public string Path { get; set; }

    public string ConnectString { get; set; }

    /// <summary>
    /// Two inputs are equal only when both Path and ConnectString match.
    /// </summary>
    public bool Equals(AzureInput? other)
    {
        return this.Path == other!.Path &&
            this.ConnectString == other.ConnectString;
    }

    public override string ToString()
    {
        return this.Path;
    }
}
