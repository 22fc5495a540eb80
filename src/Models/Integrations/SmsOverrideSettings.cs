/*
 * Holds one immutable flag saying whether the checkout status SMS is overridden; the SMS
 * counterpart of the email override settings.
 */
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

public class SmsOverrideSettings
{
    [JsonConstructor]
    public SmsOverrideSettings(bool overrideCheckoutStatusSms)
    {
        OverrideCheckoutStatusSms = overrideCheckoutStatusSms;
    }

    public bool OverrideCheckoutStatusSms { get; }
}
