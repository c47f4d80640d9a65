using Torritix.TechHub.Common;

namespace Torritix.TechHub.Plugins;

public interface IGyrometerRetriever
{
    /// <summary>
    /// Method to retrieve GyrometerInfo. Use gyrometer wrapper to retrieve the Gyrometer information.
    /// </summary>
    /// <returns>The list of common formats containing the Gyrometer information or an empty list if it is not available.</returns>
    /// <remarks>The retriever uses the gyrometer wrapper to retrieve the GyrometerInfo.</remarks>
    List<CommodityDataCommonFormat> CollectData(CancellationToken cancellationToken);
}
