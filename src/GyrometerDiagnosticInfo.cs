namespace Torritix.TechHub.Metadata;

/// <summary>
/// Identifies the gyrometer diagnostic to the host.
/// </summary>
public static class GyrometerDiagnosticInfo
{
    /// <summary>
    /// The diagnostic's guid.
    /// </summary>
    public static readonly Guid Guid = new("21102f91-26b3-4fa4-ac2b-6c009a2f3da7");
}
