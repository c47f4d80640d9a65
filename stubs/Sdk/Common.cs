// Stand-in for the host's plug-in SDK: telemetry entries, progress updates and result types.
using System.Text.Json;
using Google.Protobuf.WellKnownTypes;
using Torritix.TechHub.Common.Utilities.Extensions;
using Torritix.TechHub.Sdk.Metadata;

namespace Torritix.TechHub.Common;

/// <summary>
/// The kind of commodity that a telemetry entry describes.
/// </summary>
public enum CommodityType
{
    Unknown
}

/// <summary>
/// One telemetry entry, in the form that the host reads for every plug-in.
/// </summary>
public class CommodityDataCommonFormat
{
    /// <summary>The guid of the result type that the entry belongs to.</summary>
    public Guid DatatypeGuid { get; init; }

    /// <summary>The item's id.</summary>
    public string ItemId { get; init; } = string.Empty;

    /// <summary>Whether the host shows the entry.</summary>
    public bool ShowInUI { get; init; }

    /// <summary>The kind of commodity.</summary>
    public CommodityType CommodityType { get; init; }

    /// <summary>The item's info as JSON.</summary>
    public string Data { get; init; } = string.Empty;

    /// <summary>
    /// Builds an entry from an item's info, which is written as JSON.
    /// </summary>
    public static CommodityDataCommonFormat GetCommonType(DatatypeMetadata metadata, object info, string itemId, bool showInUI, CommodityType commodityType) => new()
    {
        DatatypeGuid = metadata.GetDatatypeGuid(),
        ItemId = itemId,
        ShowInUI = showInUI,
        CommodityType = commodityType,
        Data = JsonSerializer.Serialize(info, info.GetType())
    };
}

/// <summary>
/// A test's result.
/// </summary>
public enum ResultType
{
    Running,
    Passed,
    Failed,
    Error,
    NoDevice
}

/// <summary>
/// A progress update on one device's test.
/// </summary>
public class ProgressUpdate
{
    /// <summary>The progress of the whole run, in percent.</summary>
    public int OverallProgress { get; set; }

    /// <summary>The progress of this device's test, in percent.</summary>
    public int Progress { get; set; }

    /// <summary>When the test started.</summary>
    public Timestamp? StartTime { get; set; }

    /// <summary>How long the test took.</summary>
    public Duration? Duration { get; set; }

    /// <summary>The test's name.</summary>
    public string TestName { get; set; } = string.Empty;

    /// <summary>The test's key.</summary>
    public string TestKey { get; set; } = string.Empty;

    /// <summary>The device's id.</summary>
    public string DeviceId { get; set; } = string.Empty;

    /// <summary>The result so far.</summary>
    public ResultType Result { get; set; }

    /// <summary>The result's key.</summary>
    public string ResultKey { get; set; } = string.Empty;

    /// <summary>The test's status code.</summary>
    public string StatusCode { get; set; } = string.Empty;

    /// <summary>The key of the status code's text.</summary>
    public string REKey { get; set; } = string.Empty;

    /// <summary>Whether the device's test is over.</summary>
    public bool IsDiagnosticCompleted { get; set; }

    /// <summary>Copies the update.</summary>
    public ProgressUpdate Clone() => (ProgressUpdate)MemberwiseClone();
}
