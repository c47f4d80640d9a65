// Stand-in for the gyrometer device: its configuration, one line a gyrometer, is the text of the file
// that the environment variable GYROMETER_CONFIGURATION names.
namespace GyrometerDiag;

/// <summary>
/// The gyrometer device's diag wrapper.
/// </summary>
public class DiagWrapper
{
    /// <summary>
    /// Gets the configuration; empty where the variable is unset or names no file.
    /// </summary>
    public string GetConfiguration() =>
        Environment.GetEnvironmentVariable("GYROMETER_CONFIGURATION") is { } path && File.Exists(path) ? File.ReadAllText(path) : string.Empty;
}
