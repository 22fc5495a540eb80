/*
 * Holds three read-only flags, one for each email kind, that a PublicApiIntegration carries. The
 * JSON constructor sets each flag from the parameter with the matching name, and nothing can
 * change them afterwards.
 */
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PublicApiIntegrations
{
    public class EmailOverrideSettings
    {
        [JsonConstructor]
        public EmailOverrideSettings(
            bool overrideOrderReceiptEmail,
            bool overrideOrderReceiptCopyEmail,
            bool overrideRefundSuccessEmail)
        {
            OverrideOrderReceiptEmail = overrideOrderReceiptEmail;
            OverrideOrderReceiptCopyEmail = overrideOrderReceiptCopyEmail;
            OverrideRefundSuccessEmail = overrideRefundSuccessEmail;
        }

        public bool OverrideOrderReceiptEmail { get; }
        public bool OverrideOrderReceiptCopyEmail { get; }
        public bool OverrideRefundSuccessEmail { get; }
    }
}
