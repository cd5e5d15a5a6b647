/*
 * Groups notification settings: a nullable child-divisions flag, where null means no value was
 * given, and separate alert and outgoing-message switches.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class NotificationsSettings
    {
        public bool? ChildDivisionsNotifications { get; set; }

        public NotificationsAlertsSettings Alerts { get; set; }

        public NotificationsOutgoingMessagesSettings OutgoingMessages { get; set; }
    }
}
