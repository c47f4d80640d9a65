/*
 * Reads the gyrometer configuration text from the native diagnostic wrapper and turns it into item
 * ids, raw device information and per-device sensor records. Every method calls GetConfiguration
 * again, so each result reflects the wrapper's output at the time of the call. The text is handled
 * as lines of comma-separated fields, with the device instance id as the second field.
 */
using System.Text.RegularExpressions;
using Torritix.Common.DiagWrapper.Helper;
using Torritix.TechHub.Common.Utilities.Helpers;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.TechHub.Plugins;

internal class GyrometerDiagWrapperHelper : EmptyDiagWrapperHelper
{
    private readonly IDtpLog _log;
    private readonly GyrometerDiag.DiagWrapper _wrapper;

    public GyrometerDiagWrapperHelper(IDtpLog log)
    {
        _log = log;
        _wrapper = new GyrometerDiag.DiagWrapper();
    }
    /// <inheritdoc/>
    public override List<string> GetValidItemIds()
    {
        // Because . does not match a newline, each line is matched on its own and needs at least
        // eight commas. The greedy first .* makes group 1 the field that is followed by exactly
        // seven more commas, e.g. "n,ID7,x,t,1,2,m,md,s" yields "ID7". Lines with fewer commas
        // yield nothing.
        var configRegex = new Regex(".*,(.*),.*,.*,.*,.*,.*,.*,.*");
        return configRegex.Matches(_wrapper.GetConfiguration()).Select(m => m.Groups[1].Value).ToList();
    }
    public override string GetDeviceInfo()
    {
        return _wrapper.GetConfiguration();
    }
    /// <inheritdoc/>
    public override List<SensorData> GetTelemetryData()
    {
        var productInfo = _wrapper.GetConfiguration().Split("\n").ToList();
        var dataList = new List<SensorData>();

        //Parse deviceInfoString.
        foreach (var deviceInfoString in productInfo)
        {
            if (!string.IsNullOrWhiteSpace(deviceInfoString))
            {
                try
                {
                    // Field 2 is never read. A line with fewer than nine fields, or a non-numeric
                    // state or connection value, throws here. That line is then logged and
                    // skipped, and the remaining lines are still parsed.
                    var deviceInfo = deviceInfoString.Split(",").ToList();
                    var sensorData = new SensorData
                    {
                        Name = string.IsNullOrWhiteSpace(deviceInfo[0]) ? string.Empty : deviceInfo[0],
                        DeviceInstanceId = string.IsNullOrWhiteSpace(deviceInfo[1]) ? string.Empty : deviceInfo[1],
                        SensorType = string.IsNullOrWhiteSpace(deviceInfo[3]) ? string.Empty : deviceInfo[3],
                        State = string.IsNullOrWhiteSpace(deviceInfo[4]) ? string.Empty : SensorData.SensorStateMapping[int.Parse(deviceInfo[4])],
                        ConnectionType = string.IsNullOrWhiteSpace(deviceInfo[5]) ? string.Empty : SensorData.ConnectionTypeMapping[int.Parse(deviceInfo[5])],
                        Manufacturer = string.IsNullOrWhiteSpace(deviceInfo[6]) ? string.Empty : deviceInfo[6],
                        Model = string.IsNullOrWhiteSpace(deviceInfo[7]) ? string.Empty : deviceInfo[7],
                        SerialNumber = string.IsNullOrWhiteSpace(deviceInfo[8]) ? string.Empty : deviceInfo[8]
                    };

                    dataList.Add(sensorData);
                }
                catch (Exception exception)
                {
                    _log.Error(exception.Message);
                }
            }
        }

        return dataList;
    }
}
