using Torritix.TechHub.Sdk.Metadata;

namespace Torritix.TechHub.DiagnosticResults;

/// <summary>
/// The kinds of gyrometer diagnostic.
/// </summary>
public enum GyrometerDiagnosticType
{
    Functional
}

/// <summary>
/// The result of the gyrometer diagnostic on one device.
/// </summary>
public class GyrometerDiagnosticResult
{
    /// <summary>
    /// The metadata of this result type.
    /// </summary>
    public DatatypeMetadata Metadata { get; } = new(new Guid("ddb060f5-e52f-47ac-ba0d-d1eb97c52e49"));

    /// <summary>
    /// The kind of diagnostic that was run.
    /// </summary>
    public GyrometerDiagnosticType DiagnosticType { get; set; }

    /// <summary>
    /// The overall result.
    /// </summary>
    public DiagnosticResult OverallResult { get; set; } = new();
}
