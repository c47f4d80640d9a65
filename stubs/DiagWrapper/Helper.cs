// Stand-in for the diag-wrapper library: the empty wrapper helper and the sensor data it reads.
using Torritix.TechHub.Common.Utilities.Helpers;

namespace Torritix.Common.DiagWrapper.Helper;

/// <summary>
/// A wrapper helper that gives nothing; a plug-in overrides what its device has.
/// </summary>
public class EmptyDiagWrapperHelper : IDiagWrapperHelper
{
    /// <inheritdoc/>
    public virtual List<string> GetValidItemIds() => [];

    /// <inheritdoc/>
    public virtual string GetDeviceInfo() => string.Empty;

    /// <inheritdoc/>
    public virtual List<SensorData> GetTelemetryData() => [];
}

/// <summary>
/// One sensor's data, with the names of its state and connection codes.
/// </summary>
public class SensorData
{
    /// <summary>The names of the sensor state codes.</summary>
    public static readonly Dictionary<int, string> SensorStateMapping = new()
    {
        [0] = "Ready",
        [1] = "NotAvailable",
        [2] = "NoData",
        [3] = "Initializing",
        [4] = "AccessDenied",
        [5] = "Error"
    };

    /// <summary>The names of the connection codes.</summary>
    public static readonly Dictionary<int, string> ConnectionTypeMapping = new()
    {
        [0] = "Integrated",
        [1] = "Attached",
        [2] = "External"
    };

    /// <summary>The sensor's name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>The device instance id.</summary>
    public string DeviceInstanceId { get; set; } = string.Empty;

    /// <summary>The sensor type.</summary>
    public string SensorType { get; set; } = string.Empty;

    /// <summary>The state's name.</summary>
    public string State { get; set; } = string.Empty;

    /// <summary>The connection's name.</summary>
    public string ConnectionType { get; set; } = string.Empty;

    /// <summary>The manufacturer.</summary>
    public string Manufacturer { get; set; } = string.Empty;

    /// <summary>The model.</summary>
    public string Model { get; set; } = string.Empty;

    /// <summary>The serial number.</summary>
    public string SerialNumber { get; set; } = string.Empty;
}
