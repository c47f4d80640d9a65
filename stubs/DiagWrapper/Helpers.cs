// Stand-in for the diag-wrapper library: what a plug-in's wrapper helper gives.
using Torritix.Common.DiagWrapper.Helper;

namespace Torritix.TechHub.Common.Utilities.Helpers;

/// <summary>
/// Reads a device's ids, info and telemetry through its diag wrapper.
/// </summary>
public interface IDiagWrapperHelper
{
    /// <summary>Gets the ids of the devices present.</summary>
    List<string> GetValidItemIds();

    /// <summary>Gets the devices' info as the wrapper gives it.</summary>
    string GetDeviceInfo();

    /// <summary>Gets each device's sensor data.</summary>
    List<SensorData> GetTelemetryData();
}
