/*
 * Maps Attribute and MapItem entities to the request bodies that create or change them. A create
 * message adds one identifying field, DefinitionId or DivisionId, to the fields that a change
 * message carries. Both map item builders fill the shared fields through CopyChangeableFields, so
 * their bodies stay alike.
 */
namespace Meldera.Extensibility.ApiClient.Entities.Messages
{
    /// <summary>
    /// Builds the request bodies that create and change attributes and map items.
    /// </summary>
    public static class MessagesExtensions
    {
        public static CreateAttributeMessage GetCreateMessage(this Attribute attribute)
        {
            return new CreateAttributeMessage { DefinitionId = attribute.DefinitionId, Value = attribute.Value };
        }

        public static ChangeAttributeMessage GetChangeMessage(this Attribute attribute)
        {
            return new ChangeAttributeMessage { Value = attribute.Value };
        }

        public static CreateMapItemMessage GetCreateMessage(this MapItem mapItem)
        {
            var message = new CreateMapItemMessage { DivisionId = mapItem.DivisionId };
            CopyChangeableFields(mapItem, message);
            return message;
        }

        public static ChangeMapItemMessage GetChangeMessage(this MapItem mapItem)
        {
            var message = new ChangeMapItemMessage();
            CopyChangeableFields(mapItem, message);
            return message;
        }

        private static void CopyChangeableFields(MapItem mapItem, ChangeMapItemMessage message)
        {
            message.Name = mapItem.Name;
            message.Latitude = mapItem.Latitude;
            message.Longitude = mapItem.Longitude;
            message.IconUrl = mapItem.IconUrl;
            message.MapItemActions = mapItem.MapItemActions;
            // The action and detail lists are assigned, not copied, so the message and the map
            // item share the same list instances.
            message.MapItemDetails = mapItem.MapItemDetails;
        }
    }
}
