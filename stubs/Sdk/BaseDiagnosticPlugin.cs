// Stand-in for the host's plug-in SDK: the base class of every diagnostic plug-in.
using System.Text.Json;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.TechHub.Common.Utilities.BaseClasses;

/// <summary>
/// Whether a requested device is present.
/// </summary>
public record DeviceStatus(string DeviceId, bool Status);

/// <summary>
/// The base of a diagnostic plug-in: its log, the calls that the host makes, and the progress and result rules.
/// </summary>
public abstract class BaseDiagnosticPlugin(string logId, Guid diagnosticGuid)
{
    private const string ResultKeyPrefix = "idiag.result.";

    /// <summary>The plug-in's log.</summary>
    protected readonly IDtpLog _log = new DtpLog(logId);

    /// <summary>Gets the ids of the devices that the diagnostic runs on.</summary>
    public virtual List<string> GetItemIds(Guid diagnosticId) => [];

    /// <summary>Collects the telemetry of the devices.</summary>
    public virtual List<CommodityDataCommonFormat> CollectData(CancellationToken cancellationToken) => [];

    /// <summary>
    /// Gives each requested id, present where it is among the plug-in's own item ids.
    /// </summary>
    protected List<DeviceStatus> GetDeviceStatus(Guid datatypeGuid, List<string> itemIds, IProgress<ProgressUpdate> progress, string testName, string testKey)
    {
        var presentIds = GetItemIds(diagnosticGuid);
        return itemIds.Select(id => new DeviceStatus(id, presentIds.Contains(id))).ToList();
    }

    /// <summary>
    /// Reports a completed update for a device that is not present.
    /// </summary>
    protected void SendNoDeviceProgressUpdate(IProgress<ProgressUpdate> progress, string testName, string testKey, string deviceId, int overallProgress)
    {
        progress?.Report(new ProgressUpdate
        {
            OverallProgress = overallProgress,
            Progress = 100,
            TestName = testName,
            TestKey = testKey,
            DeviceId = deviceId,
            Result = ResultType.NoDevice,
            ResultKey = GetMappedResultKey(ResultType.NoDevice),
            IsDiagnosticCompleted = true
        });
    }

    /// <summary>
    /// Maps the UI engine's status, such as {"Status":"Passed"}, to a result; a status that can't be read is an error.
    /// </summary>
    protected ResultType GetMappedResultType(string status)
    {
        try
        {
            var name = JsonDocument.Parse(status).RootElement.GetProperty("Status").GetString();
            return Enum.TryParse<ResultType>(name, out var resultType) ? resultType : ResultType.Error;
        }
        catch (Exception)
        {
            return ResultType.Error;
        }
    }

    /// <summary>Gets a result's key.</summary>
    protected string GetMappedResultKey(ResultType resultType) => ResultKeyPrefix + resultType;

    /// <summary>
    /// Passed only when every key is the passed key; the result string names the first other result.
    /// </summary>
    protected (string ResultString, bool Result) EvaluateOverallResult(List<string> resultKeys)
    {
        var passedKey = GetMappedResultKey(ResultType.Passed);
        var resultKey = resultKeys.FirstOrDefault(key => key != passedKey) ?? passedKey;
        return (resultKey[ResultKeyPrefix.Length..], resultKey == passedKey);
    }
}
