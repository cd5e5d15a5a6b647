/*
 * Defines one Enabled switch in a base class and two empty subclasses, so alert and
 * outgoing-message settings share the same shape but stay distinct types.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class NotificationsSubscriptionItemSettings
    {
        public bool Enabled { get; set; }
    }

    public class NotificationsAlertsSettings : NotificationsSubscriptionItemSettings
    {

    }

    public class NotificationsOutgoingMessagesSettings : NotificationsSubscriptionItemSettings
    {

    }
}
