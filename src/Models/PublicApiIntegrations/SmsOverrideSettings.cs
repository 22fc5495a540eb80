/*
 * Holds one read-only flag for checkout status SMS that a PublicApiIntegration carries; only the
 * JSON constructor sets it.
 */
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PublicApiIntegrations
{
    public class SmsOverrideSettings
    {
        [JsonConstructor]
        public SmsOverrideSettings(bool overrideCheckoutStatusSms)
        {
            OverrideCheckoutStatusSms = overrideCheckoutStatusSms;
        }

        public bool OverrideCheckoutStatusSms { get; }
    }
}
