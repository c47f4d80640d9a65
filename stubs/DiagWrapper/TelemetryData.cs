// Stand-in for the diag-wrapper library: the sensor info that telemetry carries.
namespace Torritix.TechHub.TelemetryData;

/// <summary>
/// A sensor's telemetry info.
/// </summary>
public class SensorInfo
{
    /// <summary>The sensor's name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>What the sensor is.</summary>
    public string Description { get; set; } = string.Empty;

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

    /// <summary>What the sensor can do.</summary>
    public List<string> Capability { get; } = [];
}
