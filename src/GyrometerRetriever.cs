/*
 * Collects gyrometer telemetry by reading parsed sensor records from the wrapper helper. Each
 * record is wrapped as a GyrometerDataEx with a prefixed item id and a fixed description, then
 * converted into the common commodity format. CollectData is the entry point and turns any failure
 * into an empty list, so callers get either records or nothing. GyrometerDataEx pairs the item id
 * with its SensorInfo.
 */
using Torritix.TechHub.Common;
using Torritix.Common.DiagWrapper.Helper;
using Torritix.TechHub.Common.Utilities.Helpers;
using Torritix.TechHub.DiagnosticResults;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;
using Torritix.TechHub.Sdk.Metadata;
using Torritix.TechHub.TelemetryData;

namespace Torritix.TechHub.Plugins;

public class GyrometerRetriever(IDtpLog log) : IGyrometerRetriever
{
    private readonly IDtpLog _log = log;
    /// <summary>
    /// Each retriever owns its own helper, created with the same logger.
    /// </summary>
    private readonly IDiagWrapperHelper _gyrometerDiagWrapper = new GyrometerDiagWrapperHelper(log);

    /// <inheritdoc/>
    public List<CommodityDataCommonFormat> CollectData(CancellationToken cancellationToken)
    {
        try
        {
            // Cancellation is checked once, before collection starts; the wrapper calls that
            // follow do not receive the token.
            cancellationToken.ThrowIfCancellationRequested();

            // The pattern covers both a null result and an empty list, and returns an empty list
            // for either.
            if (GetAllGyrometerData() is not { } gyrometerDataListEx || !gyrometerDataListEx.Any())
            {
                return [];
            }
            var resultList = new List<CommodityDataCommonFormat>(gyrometerDataListEx.Count);
            // All items share the metadata of one freshly created GyrometerDiagnosticResult.
            var metadata = new GyrometerDiagnosticResult().Metadata;
            foreach (var productData in gyrometerDataListEx)
            {
                resultList.Add(CommodityDataCommonFormat.GetCommonType(metadata,
                    productData.Info, productData.ItemId, showInUI: true, commodityType: default));
            }

            return resultList;
        }
        catch (Exception ex)
        {
            // Any exception, including the cancellation above, is logged and turned into an empty
            // list, so a partly built list is never returned.
            _log.Error(GyrometerDiagnostic.CollectErrorMessage).Debug(ex, nameof(CollectData));
            return [];
        }
    }

    /// <summary>
    /// Retrieves sensor devices data
    /// </summary>
    /// <returns></returns>
    public List<GyrometerDataEx>? GetAllGyrometerData()
    {
        var gyrometerInfoList = _gyrometerDiagWrapper.GetTelemetryData();
        // Null is returned when there are no records, and CollectData maps that to an empty list.
        if (gyrometerInfoList == null || gyrometerInfoList.Count == 0)
        {
            return null;
        }

        var gyrometerDataExList = new List<GyrometerDataEx>(gyrometerInfoList.Count);

        foreach (var gyrometerInfo in gyrometerInfoList)
        {
            var gyrometerData = CreateGyrometerDataEx(gyrometerInfo);
            // A record that fails conversion is logged and left out; the other records are still
            // returned.
            if (gyrometerData == null)
            {
                _log.Error(GyrometerDiagnostic.CollectErrorMessage).Debug($"{nameof(GetAllGyrometerData)}: Fail to get this product info, skip to next.");
                continue;
            }

            gyrometerDataExList.Add(gyrometerData);
        }

        return gyrometerDataExList;
    }

    /// <summary>
    /// Copies each SensorData field into SensorInfo and adds the single capability "Gyrometer" to
    /// the collection that the initializer fills. An empty instance id, which the helper produces
    /// for a blank field, gives the item id "Gyrometer_". Any exception yields null.
    /// </summary>
    private GyrometerDataEx? CreateGyrometerDataEx(SensorData gyrometerInfo)
    {
        try
        {
            //To ensure id uniqueness, name it as "Gyrometer_X". X is the device instance id (Device ID).
            return new GyrometerDataEx
            {
                ItemId = $"Gyrometer_{gyrometerInfo.DeviceInstanceId}",
                Info = new SensorInfo
                {
                    Name = gyrometerInfo.Name,
                    Description = "Gyrometer 3D",
                    DeviceInstanceId = gyrometerInfo.DeviceInstanceId,
                    SensorType = gyrometerInfo.SensorType,
                    State = gyrometerInfo.State,
                    ConnectionType = gyrometerInfo.ConnectionType,
                    Manufacturer = gyrometerInfo.Manufacturer,
                    Model = gyrometerInfo.Model,
                    SerialNumber = gyrometerInfo.SerialNumber,
                    Capability = { "Gyrometer" }
                }
            };
        }
        catch (Exception e)
        {
            _log.Error(GyrometerDiagnostic.CollectErrorMessage).Debug($"{nameof(CreateGyrometerDataEx)}: " +
                $"An exception occurred while creating {nameof(GyrometerDataEx)} : {e}");
            return null;
        }
    }
}

/// <summary>
/// The properties are init-only, so an instance cannot change once its initializer completes.
/// </summary>
public class GyrometerDataEx
{
    public string ItemId { get; init; }
    public SensorInfo Info { get; init; }
}
