// Stand-in for the diag-wrapper library: the sensor info that telemetry carries.
using Torritix.Common.DiagWrapper.Helper;

namespace Torritix.TechHub.TelemetryData;

/// <summary>
/// A sensor's telemetry info: its sensor data, what it is and what it can do.
/// </summary>
public class SensorInfo : SensorData
{
    /// <summary>What the sensor is.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>What the sensor can do.</summary>
    public List<string> Capability { get; } = [];
}
