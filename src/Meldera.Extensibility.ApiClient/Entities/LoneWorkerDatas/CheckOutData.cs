/*
 * Lone worker check-out with no fields beyond those of LoneWorkerData.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class CheckOutData : LoneWorkerData
    {
    }
}
