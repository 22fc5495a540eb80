/*
 * Defines the MongoDB model for a tenant, stored in the Tenant collection at version 1.0. It holds
 * tenant identity, currency and type flags, many email template ids, pre-order behaviour and
 * integration values. System.Text.Json creates it through the constructor, which assigns each of
 * its 40 arguments in turn with no validation or defaulting. An argument the deserializer cannot
 * supply arrives as its type's default.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
namespace Weltetor.Wildcat.MongoDb.Models.Tenants;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Tenant", Version = "1.0")]
public partial class Tenant : IArchiveModel
{
    /// <summary>
    /// Binding is by parameter name, not position. Reordering parameters is harmless, but renaming
    /// one without renaming its property breaks deserialization.
    /// </summary>
    [JsonConstructor]
    public Tenant(
        Guid id,
        DateTime created,
        DateTime modified,
        string name,
        CurrencyCode currency,
        ShareableTypes shareableTypes,
        TenantTypes type,
        DateTime? disabled,
        DateTime? deleted,
        bool hasFlexibleTaxRate,
        bool useCentralControlUnit,
        string orderReceiptEmailTemplateId,
        string paymentFailedEmailTemplateId,
        string refundSuccessEmailTemplateId,
        string orderReceiptCopyEmailTemplateId,
        string invoicingIntegrationFailedEmailTemplateId,
        string invoicingIntegrationFailedSupportEmailTemplateId,
        string automateZReportEmailEmailTemplateId,
        string companyOrderWebInvoicingPendingEmailTemplateId,
        string companyOrderWebInvoicingApprovedEmailTemplateId,
        string revenueSummaryEmailEmailTemplateId,
        string giftCardShareEmailTemplateId,
        string customerWelcomeEmailTemplateId,
        string companyMemberInvitationEmailTemplateId,
        string preOrderLinkEmailTemplateId,
        string groupPreOrderApprovedEmailTemplateId,
        string groupPreOrderCanceledEmailTemplateId,
        bool isAvailableForStressTest,
        int? preOrderMaximumAttendeeCount,
        bool automaticallySendPreOrderLinksToHost,
        bool automaticallyConfirmPreOrders,
        bool automaticallyAcceptPreOrders,
        string customAOWUrl,
        string woltIntegrationWebhookClientSecret,
        string woltIntegrationWebhookId,
        string identityEmailVerificationEmailTemplateId,
        string deliverByOutletReminderEmailEmailTemplateId,
        string webhookFailedEmailTemplateId,
        bool disableTabTechReceiptSending,
        string countryCode)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.Name = name;
        // Currency uses the CurrencyCode type, while CountryCode further down is stored as a plain
        // string, so only the currency passes through a dedicated type.
        this.Currency = currency;
        this.ShareableTypes = shareableTypes;
        this.Type = type;
        this.Disabled = disabled;
        this.Deleted = deleted;
        this.HasFlexibleTaxRate = hasFlexibleTaxRate;
        this.UseCentralControlUnit = useCentralControlUnit;
        // The template id fields are plain strings stored without checks. A null or empty id is
        // kept unchanged and passed on to whatever reads it.
        this.OrderReceiptEmailTemplateId = orderReceiptEmailTemplateId;
        this.PaymentFailedEmailTemplateId = paymentFailedEmailTemplateId;
        this.RefundSuccessEmailTemplateId = refundSuccessEmailTemplateId;
        this.OrderReceiptCopyEmailTemplateId = orderReceiptCopyEmailTemplateId;
        this.InvoicingIntegrationFailedEmailTemplateId = invoicingIntegrationFailedEmailTemplateId;
        this.InvoicingIntegrationFailedSupportEmailTemplateId = invoicingIntegrationFailedSupportEmailTemplateId;
        this.AutomateZReportEmailEmailTemplateId = automateZReportEmailEmailTemplateId;
        this.CompanyOrderWebInvoicingPendingEmailTemplateId = companyOrderWebInvoicingPendingEmailTemplateId;
        this.CompanyOrderWebInvoicingApprovedEmailTemplateId = companyOrderWebInvoicingApprovedEmailTemplateId;
        this.RevenueSummaryEmailEmailTemplateId = revenueSummaryEmailEmailTemplateId;
        this.GiftCardShareEmailTemplateId = giftCardShareEmailTemplateId;
        this.CustomerWelcomeEmailTemplateId = customerWelcomeEmailTemplateId;
        this.CompanyMemberInvitationEmailTemplateId = companyMemberInvitationEmailTemplateId;
        this.PreOrderLinkEmailTemplateId = preOrderLinkEmailTemplateId;
        this.GroupPreOrderApprovedEmailTemplateId = groupPreOrderApprovedEmailTemplateId;
        this.GroupPreOrderCanceledEmailTemplateId = groupPreOrderCanceledEmailTemplateId;
        this.IsAvailableForStressTest = isAvailableForStressTest;
        // The attendee limit is nullable, so no stored value gives null rather than zero. Zero or
        // negative values are not rejected here.
        this.PreOrderMaximumAttendeeCount = preOrderMaximumAttendeeCount;
        // These three pre-order flags are independent booleans. The constructor does not enforce
        // any relation between sending links, confirming and accepting.
        this.AutomaticallySendPreOrderLinksToHost = automaticallySendPreOrderLinksToHost;
        this.AutomaticallyConfirmPreOrders = automaticallyConfirmPreOrders;
        this.AutomaticallyAcceptPreOrders = automaticallyAcceptPreOrders;
        this.CustomAOWUrl = customAOWUrl;
        this.WoltIntegrationWebhookClientSecret = woltIntegrationWebhookClientSecret;
        this.WoltIntegrationWebhookId = woltIntegrationWebhookId;
        this.IdentityEmailVerificationEmailTemplateId = identityEmailVerificationEmailTemplateId;
        this.DeliverByOutletReminderEmailEmailTemplateId = deliverByOutletReminderEmailEmailTemplateId;
        this.WebhookFailedEmailTemplateId = webhookFailedEmailTemplateId;
        this.DisableTabTechReceiptSending = disableTabTechReceiptSending;
        this.CountryCode = countryCode;
    }
}
