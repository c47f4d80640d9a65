// Stand-in for the host's plug-in SDK: the metadata of a result type.
namespace Torritix.TechHub.Sdk.Metadata;

/// <summary>
/// Identifies a result type to the host.
/// </summary>
public class DatatypeMetadata(Guid datatypeGuid)
{
    /// <summary>The result type's guid.</summary>
    public Guid DatatypeGuid { get; } = datatypeGuid;
}
