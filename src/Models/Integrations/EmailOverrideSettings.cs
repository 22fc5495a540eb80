/*
 * Three separate flags, set once at construction, each marking whether one kind of email (order
 * receipt, its copy, refund success) is overridden; the class has no id and implements no
 * interface.
 */
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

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
