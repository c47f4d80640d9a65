/*
 * Registers the gyrometer diagnostic plugin, which lists gyrometer item ids, collects telemetry
 * through a retriever and runs a UI-driven functional test per device. RunGyrometerDiagAsync
 * filters the requested ids through the base class device check. It then awaits RunTestAsync for
 * each present device in turn and sends a no-device update for the rest. RunTestAsync starts the
 * test in the UI engine, polls its status, maps it to a result and reports running and completed
 * progress. The UI engine proxy is stored in a field on each run and read by RunTestAsync, so runs
 * on one instance share it.
 */
using System.Diagnostics;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common;
using Torritix.TechHub.Common.Utilities.BaseClasses;
using Torritix.TechHub.Common.Utilities.Extensions;
using Torritix.TechHub.Common.Utilities.Helpers;
using Torritix.TechHub.DiagnosticResults;
using Torritix.TechHub.Metadata;
using Google.Protobuf.WellKnownTypes;
using UIEngine;

namespace Torritix.TechHub.Plugins;

/// <summary>
/// Plugin for gyrometer diag.
/// </summary>
[Plugin(Id, Name, Version = Version, Description = Description)]
public class GyrometerDiagnostic : BaseDiagnosticPlugin
{
    private const string Id = "{0ab8d9cd-2215-44e7-a489-1b1a345201d8}";
    private const string Name = "Gyrometer Diagnostics Plugin";
    private const string LogId = "GyroDiag";
    private const string Version = "1.0.0.0";
    private const string Description = "Run the Gyrometer diagnostic test";
    internal const string ErrorMessage = "Failure during the Gyrometer diagnostic.";

    /// <summary>
    /// Telemetry collection goes through this retriever, which builds its own wrapper helper,
    /// separate from GyrometerWrapperHelper.
    /// </summary>
    private IGyrometerRetriever _retriever;

    internal const string CollectErrorMessage = "Failure executing the Gyrometer Telemetry Data Collection.";
    internal const string IdmName = "GyrometerIDM";
    private uiEngineServerInterfaces _uiEngineInterfaceProxy;
    private IDiagWrapperHelper _gyrometerWrapper;
    /// <summary>
    /// Created on first use. LazyInitializer stores a single instance even if several threads race
    /// here, though the factory may run more than once.
    /// </summary>
    public IDiagWrapperHelper GyrometerWrapperHelper => LazyInitializer.EnsureInitialized(ref _gyrometerWrapper, () => new GyrometerDiagWrapperHelper(_log));
    public GyrometerDiagnostic(IAgent agent) : base(LogId, GyrometerDiagnosticInfo.Guid)
    {
        _retriever = new GyrometerRetriever(_log);
        _log.Verbose($"Constructed {nameof(GyrometerDiagnostic)}");
    }

    /// <summary>
    /// Gets the item ids.
    /// </summary>
    /// <param name="diagnosticId">The diagnostic identifier.</param>
    /// <returns></returns>
    public override List<string> GetItemIds(Guid diagnosticId)
    {
        // Returns the same ids whatever diagnosticId is passed, read fresh from the wrapper
        // configuration on each call.
        return GyrometerWrapperHelper.GetValidItemIds();
    }

    /// <summary>
    /// Collect the sensor data.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    public override List<CommodityDataCommonFormat> CollectData(CancellationToken cancellationToken)
    {
        return _retriever.CollectData(cancellationToken);
    }

    private string GetTestName()
    {
        return "Gyrometer - Functional Tests";
    }

    private string GetTestKey()
    {
        return "idiag.gyrometer.sensor.test";
    }

    /// <summary>
    /// Run the gyrometer diagnostic.
    /// </summary>
    /// <param name="itemIDs">The device ids.</param>
    /// <param name="arguments">The diagnostic arguments.</param>
    /// <param name="progress">IProgress interface that is used to report progress updates during diagnostic</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    [DiagnosticMethod]
    private async Task<List<DiagnosticsDatatypeItem<GyrometerDiagnosticResult>>> RunGyrometerDiagAsync(List<string> itemIDs, GyrometerDiagnosticArguments arguments, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken)
    {
        // The guid is taken from a freshly created result; only its metadata is used.
        var datatypeGuid = new GyrometerDiagnosticResult().Metadata.GetDatatypeGuid();

        var validDevices = GetDeviceStatus(datatypeGuid, itemIDs, progress, GetTestName(), GetTestKey());
        // When the base check yields no devices, an empty list is returned and the UI proxy field
        // is left as it was.
        if (!validDevices.Any())
        {
            return [];
        }

        _uiEngineInterfaceProxy = arguments.UiEngineInterfaceProxy;
        var results = new List<DiagnosticsDatatypeItem<GyrometerDiagnosticResult>>();
        // deviceIndex is 1-based and counts every device, present or not, so progress percentages
        // span the whole list.
        var deviceIndex = 1;
        var totalDeviceCount = validDevices.Count();
        foreach (var device in validDevices)
        {
            if (device.Status)
            {
                // Each test is awaited before the next device starts, and its result is stamped
                // with the UTC time after the test finishes.
                results.Add(new DiagnosticsDatatypeItem<GyrometerDiagnosticResult>(
                        await RunTestAsync(arguments.GetDiagnosticType(), device.DeviceId, progress, deviceIndex, totalDeviceCount, cancellationToken),
                        device.DeviceId,
                        DateTimeOffset.UtcNow)
                );
            }
            else
            {
                // Percent done is computed in floating point and truncated, e.g. device 2 of 3
                // gives (int)66.67 = 66.
                SendNoDeviceProgressUpdate(progress, GetTestName(), GetTestKey(), device.DeviceId, (int)(deviceIndex * 100.0 / totalDeviceCount));
            }

            deviceIndex++;
        }

        return results;
    }

    private async Task<GyrometerDiagnosticResult> RunTestAsync(GyrometerDiagnosticType diagnosticType, string itemId, IProgress<ProgressUpdate> progress, int deviceIndex, int totalDeviceCount, CancellationToken cancellationToken)
    {
        // The result starts as a failed single iteration with an empty string.
        // EvaluateOverallResult overwrites it in both the success path and the error path.
        var result = new GyrometerDiagnosticResult
        {
            DiagnosticType = diagnosticType,
            OverallResult = new DiagnosticResult
            {
                Iteration = 1,
                TotalIterations = 1,
                Result = false,
                ResultString = string.Empty
            }
        };

        // A single ProgressUpdate is mutated throughout the test. It starts at Running with the
        // fixed StatusCode and REKey values.
        var progressData = new ProgressUpdate
        {
            OverallProgress = 0,
            Progress = 0,
            StartTime = DateTimeOffset.UtcNow.ToTimestamp(),
            TestName = GetTestName(),
            Result = ResultType.Running,
            ResultKey = GetMappedResultKey(ResultType.Running),
            DeviceId = itemId,
            TestKey = GetTestKey(),
            StatusCode = "D2501",
            REKey = "Gyrometer_D2501"
        };

        // The cancellation token given to Task.Run only stops the work if cancellation is
        // requested before it starts; once running, InvokeUI and the polling delay receive the token.
        return await Task.Run(async () =>
        {
            try
            {
                // A clone is reported so that later changes to progressData do not alter the
                // update already sent.
                progress?.Report(progressData.Clone());
                _log.Debug($"{nameof(GyrometerDiagnostic)}: Starting execution of {nameof(RunTestAsync)}: 0% done");

                var testFinalResult = string.Empty;

                // With no proxy, the UI test is not run and the empty status is passed to
                // GetMappedResultType as is.
                if (_uiEngineInterfaceProxy != null)
                {
                    await _uiEngineInterfaceProxy.InvokeUI(IdmName, 0, itemId, null, cancellationToken);
                    // Polls once a second until the status is non-empty; there is no timeout here,
                    // so a status that stays empty keeps this loop running until cancellation.
                    while (testFinalResult == string.Empty)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
                        testFinalResult = await _uiEngineInterfaceProxy.GetTestStatus();
                    }

                    await _uiEngineInterfaceProxy.GetTestErrorCodes();
                }

                // Subtracting timestamps gives a protobuf Duration, measured from the start time
                // set when progressData was built.
                progressData.Duration = DateTimeOffset.UtcNow.ToTimestamp() - progressData.StartTime;
                progressData.Progress = 100;
                progressData.Result = GetMappedResultType(testFinalResult);
                progressData.ResultKey = GetMappedResultKey(progressData.Result);
                (result.OverallResult.ResultString, result.OverallResult.Result) = EvaluateOverallResult([progressData.ResultKey]);
            }
            catch (Exception e)
            {
                // Any exception, including cancellation from InvokeUI or the polling delay, is
                // reported as an error result rather than thrown to the caller.
                progressData.Result = ResultType.Error;
                progressData.ResultKey = GetMappedResultKey(progressData.Result);

                _log.Error(ErrorMessage);
                _log.Debug("The Gyrometer diagnostic failed: " + e.Message);

                (result.OverallResult.ResultString, result.OverallResult.Result) = EvaluateOverallResult([progressData.ResultKey]);
            }
            finally
            {
                // Overall progress is this device's 1-based position as a truncated percentage,
                // e.g. device 1 of 3 gives 33. It is set after an error as well, so the caller's
                // overall progress still advances.
                progressData.OverallProgress = (int)(deviceIndex * 1.0 / totalDeviceCount * 100);
                progressData.IsDiagnosticCompleted = true;
                // Pad to 100%
                if (deviceIndex == totalDeviceCount && progressData.OverallProgress != 100)
                {
                    progressData.OverallProgress = 100;
                }

                // Whenever progress is non-null, the final update is reported from here, marked
                // completed, whether the test passed, failed or threw.
                progress?.Report(progressData.Clone());
                _log.Info($"{nameof(GyrometerDiagnostic)}: Completed execution of {nameof(RunTestAsync)}: {progressData.OverallProgress}% done with result {result.OverallResult.ResultString}");
            }

            return result;
        }, cancellationToken);
    }
}
