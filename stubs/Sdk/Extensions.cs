// Stand-in for the host's plug-in SDK: extensions on a result type's metadata.
using Torritix.TechHub.Sdk.Metadata;

namespace Torritix.TechHub.Common.Utilities.Extensions;

/// <summary>
/// Reads a result type's metadata.
/// </summary>
public static class MetadataExtensions
{
    /// <summary>Gets the result type's guid.</summary>
    public static Guid GetDatatypeGuid(this DatatypeMetadata metadata) => metadata.DatatypeGuid;
}
