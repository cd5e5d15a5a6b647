/*
 * Empty abstract base that gives the extra data item kinds one common type.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public abstract class ExtraDataItem
    {
    }
}
