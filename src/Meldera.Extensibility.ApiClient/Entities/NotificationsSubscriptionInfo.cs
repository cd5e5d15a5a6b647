/*
 * Pairs a subscriber push token with a serial number, both kept as plain strings.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class NotificationsSubscriptionInfo
    {
        public string SubscriberPushToken { get; set; }

        public string SerialNumber { get; set; }
    }
}
