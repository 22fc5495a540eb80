/*
 * Carries a tenant's configuration as get-only properties filled by one constructor: name,
 * currency, shareable and tenant types, disabled and deleted timestamps, tax and control-unit
 * flags, many email template ids, pre-order settings, integration webhook values, receipt-sending
 * switches and a country code. JsonConstructorConvention maps each property under its JSON name
 * and binds the constructor by parameter name, so properties and parameters must stay paired.
 * ArchiveMetadata, settable after construction, goes through the provider's interface serializer
 * as MongoDbArchiveMetadata when the default resolver is in use.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Tenants;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Tenant", Version = "1.1")]
public partial class Tenant : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <summary>
    /// Chosen by JsonConstructorConvention for its [JsonConstructor] attribute; each parameter is
    /// matched to a property case-insensitively, so customAOWUrl finds CustomAOWUrl and the element
    /// stored under PreOrderLinkEmailTemplateId's JSON name feeds preOrderLinkEmailTemplateId. One
    /// parameter without a property makes the convention map no constructor at all.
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
        bool disableKwickReceiptSending,
        string countryCode)
    {
        // Plain assignments with no checks: a null or empty template id, country code or name is
        // kept as it arrives.
        Id = id;
        Created = created;
        Modified = modified;
        // Assignment order follows the parameters and carries no dependency; no assignment reads
        // another property.
        Name = name;
        Currency = currency;
        ShareableTypes = shareableTypes;
        Type = type;
        Disabled = disabled;
        Deleted = deleted;
        HasFlexibleTaxRate = hasFlexibleTaxRate;
        UseCentralControlUnit = useCentralControlUnit;
        OrderReceiptEmailTemplateId = orderReceiptEmailTemplateId;
        PaymentFailedEmailTemplateId = paymentFailedEmailTemplateId;
        RefundSuccessEmailTemplateId = refundSuccessEmailTemplateId;
        OrderReceiptCopyEmailTemplateId = orderReceiptCopyEmailTemplateId;
        InvoicingIntegrationFailedEmailTemplateId = invoicingIntegrationFailedEmailTemplateId;
        InvoicingIntegrationFailedSupportEmailTemplateId = invoicingIntegrationFailedSupportEmailTemplateId;
        AutomateZReportEmailEmailTemplateId = automateZReportEmailEmailTemplateId;
        CompanyOrderWebInvoicingPendingEmailTemplateId = companyOrderWebInvoicingPendingEmailTemplateId;
        CompanyOrderWebInvoicingApprovedEmailTemplateId = companyOrderWebInvoicingApprovedEmailTemplateId;
        RevenueSummaryEmailEmailTemplateId = revenueSummaryEmailEmailTemplateId;
        GiftCardShareEmailTemplateId = giftCardShareEmailTemplateId;
        CustomerWelcomeEmailTemplateId = customerWelcomeEmailTemplateId;
        CompanyMemberInvitationEmailTemplateId = companyMemberInvitationEmailTemplateId;
        PreOrderLinkEmailTemplateId = preOrderLinkEmailTemplateId;
        GroupPreOrderApprovedEmailTemplateId = groupPreOrderApprovedEmailTemplateId;
        GroupPreOrderCanceledEmailTemplateId = groupPreOrderCanceledEmailTemplateId;
        IsAvailableForStressTest = isAvailableForStressTest;
        PreOrderMaximumAttendeeCount = preOrderMaximumAttendeeCount;
        AutomaticallySendPreOrderLinksToHost = automaticallySendPreOrderLinksToHost;
        AutomaticallyConfirmPreOrders = automaticallyConfirmPreOrders;
        AutomaticallyAcceptPreOrders = automaticallyAcceptPreOrders;
        CustomAOWUrl = customAOWUrl;
        WoltIntegrationWebhookClientSecret = woltIntegrationWebhookClientSecret;
        WoltIntegrationWebhookId = woltIntegrationWebhookId;
        IdentityEmailVerificationEmailTemplateId = identityEmailVerificationEmailTemplateId;
        DeliverByOutletReminderEmailEmailTemplateId = deliverByOutletReminderEmailEmailTemplateId;
        WebhookFailedEmailTemplateId = webhookFailedEmailTemplateId;
        DisableTabTechReceiptSending = disableTabTechReceiptSending;
        DisableKwickReceiptSending = disableKwickReceiptSending;
        CountryCode = countryCode;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Every property below has a same-named constructor parameter, the pairing the constructor map
    /// relies on; element names come from each property's JSON name, so a JSON name attribute on a
    /// property changes the stored element, not the parameter match.
    /// </summary>
    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public string Name { get; }
    public CurrencyCode Currency { get; }
    public ShareableTypes ShareableTypes { get; }
    public TenantTypes Type { get; }
    /// <summary>
    /// Nullable timestamps; the class derives no state from them.
    /// </summary>
    public DateTime? Disabled { get; }
    public DateTime? Deleted { get; }
    public bool HasFlexibleTaxRate { get; }
    public bool UseCentralControlUnit { get; }
    /// <summary>
    /// The template id strings are plain values; the class neither validates nor resolves them, and
    /// a document missing one binds it as null.
    /// </summary>
    public string OrderReceiptEmailTemplateId { get; }
    public string PaymentFailedEmailTemplateId { get; }
    public string RefundSuccessEmailTemplateId { get; }
    public string OrderReceiptCopyEmailTemplateId { get; }
    public string InvoicingIntegrationFailedEmailTemplateId { get; }
    public string InvoicingIntegrationFailedSupportEmailTemplateId { get; }
    public string AutomateZReportEmailEmailTemplateId { get; }
    public string CompanyOrderWebInvoicingPendingEmailTemplateId { get; }
    public string CompanyOrderWebInvoicingApprovedEmailTemplateId { get; }
    public string RevenueSummaryEmailEmailTemplateId { get; }
    public string GiftCardShareEmailTemplateId { get; }
    public string CustomerWelcomeEmailTemplateId { get; }
    public string CompanyMemberInvitationEmailTemplateId { get; }
    public string PreOrderLinkEmailTemplateId { get; }
    public string GroupPreOrderApprovedEmailTemplateId { get; }
    public string GroupPreOrderCanceledEmailTemplateId { get; }
    public bool IsAvailableForStressTest { get; }
    /// <summary>
    /// An absent element binds as null, not zero, since the convention uses the member's default.
    /// </summary>
    public int? PreOrderMaximumAttendeeCount { get; }
    /// <summary>
    /// The three pre-order switches are independent; nothing here ties AutomaticallyAcceptPreOrders
    /// to AutomaticallyConfirmPreOrders.
    /// </summary>
    public bool AutomaticallySendPreOrderLinksToHost { get; }
    public bool AutomaticallyConfirmPreOrders { get; }
    public bool AutomaticallyAcceptPreOrders { get; }
    /// <summary>
    /// Stored as given; nothing here checks that it is a well-formed URL.
    /// </summary>
    public string CustomAOWUrl { get; }
    /// <summary>
    /// Held as a plain string and stored like any other property under its JSON name.
    /// </summary>
    public string WoltIntegrationWebhookClientSecret { get; }
    public string WoltIntegrationWebhookId { get; }
    public string IdentityEmailVerificationEmailTemplateId { get; }
    public string DeliverByOutletReminderEmailEmailTemplateId { get; }
    public string WebhookFailedEmailTemplateId { get; }
    /// <summary>
    /// Two independent receipt-sending switches, stored as given.
    /// </summary>
    public bool DisableTabTechReceiptSending { get; }
    public bool DisableKwickReceiptSending { get; }
    /// <summary>
    /// A plain string; no format is checked here.
    /// </summary>
    public string CountryCode { get; }
}
