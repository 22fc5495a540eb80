/*
 * Tenant archive model for the Tenant collection, version 1.1, holding tenant settings: name,
 * currency, shareable and tenant types, disable and delete times, tax and control unit switches,
 * nineteen optional email template ids, pre-order options, webhook data and a country code. Its
 * JSON constructor assigns all forty arguments to the properties of the same name.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;
using Environment = Weltetor.Wildcat.Shared.ValueObjects.Environment;

namespace Weltetor.Wildcat.MongoDb.Models.Tenants;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Tenant", Version = "1.1")]
public partial class Tenant : IArchiveModel
{
    /// <summary>
    /// System.Text.Json binds these parameters to properties by name, ignoring case, and accepts at
    /// most 64 constructor parameters; this one has 40, leaving room for 24 more.
    /// </summary>
    [JsonConstructor]
    public Tenant(Guid id, DateTime created, DateTime modified, string name, CurrencyCode currency, 
        ShareableTypes shareableTypes, TenantTypes type, DateTime? disabled, DateTime? deleted, 
        bool hasFlexibleTaxRate, bool useCentralControlUnit, string? orderReceiptEmailTemplateId, 
        string? paymentFailedEmailTemplateId, string? refundSuccessEmailTemplateId, string? orderReceiptCopyEmailTemplateId,
        string? invoicingIntegrationFailedEmailTemplateId, string? invoicingIntegrationFailedSupportEmailTemplateId,
        string? automateZReportEmailEmailTemplateId, string? companyOrderWebInvoicingPendingEmailTemplateId,
        string? companyOrderWebInvoicingApprovedEmailTemplateId, 
        string? revenueSummaryEmailEmailTemplateId, string? giftCardShareEmailTemplateId, string? customerWelcomeEmailTemplateId,
        string? companyMemberInvitationEmailTemplateId, string? preOrderLinkEmailTemplateId, string? groupPreOrderApprovedEmailTemplateId,
        string? groupPreOrderCanceledEmailTemplateId, bool isAvailableForStressTest, int? preOrderMaximumAttendeeCount,
        bool automaticallySendPreOrderLinksToHost, bool automaticallyConfirmPreOrders, bool automaticallyAcceptPreOrders, 
        string? customAOWUrl, string? woltIntegrationWebhookClientSecret, string? woltIntegrationWebhookId, 
        string? identityEmailVerificationEmailTemplateId, string? deliverByOutletReminderEmailEmailTemplateId, 
        string? webhookFailedEmailTemplateId, bool disableTabTechReceiptSending, string? countryCode)
    {
        // Plain assignments only: the constructor itself validates, trims or defaults nothing.
        Id = id;
        Created = created;
        Modified = modified;
        Name = name;
        Currency = currency;
        ShareableTypes = shareableTypes;
        Type = type;
        Disabled = disabled;
        Deleted = deleted;
        HasFlexibleTaxRate = hasFlexibleTaxRate;
        UseCentralControlUnit = useCentralControlUnit;
        // Each email template id from here to GroupPreOrderCanceledEmailTemplateId may be null,
        // and names such as AutomateZReportEmailEmailTemplateId must keep matching their
        // parameters for binding.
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
        // Nullable maximum with no range check in the constructor, so zero or negative counts pass
        // through unchanged.
        PreOrderMaximumAttendeeCount = preOrderMaximumAttendeeCount;
        AutomaticallySendPreOrderLinksToHost = automaticallySendPreOrderLinksToHost;
        AutomaticallyConfirmPreOrders = automaticallyConfirmPreOrders;
        AutomaticallyAcceptPreOrders = automaticallyAcceptPreOrders;
        CustomAOWUrl = customAOWUrl;
        // The webhook secret and id are nullable strings that the constructor neither checks nor
        // transforms.
        WoltIntegrationWebhookClientSecret = woltIntegrationWebhookClientSecret;
        WoltIntegrationWebhookId = woltIntegrationWebhookId;
        IdentityEmailVerificationEmailTemplateId = identityEmailVerificationEmailTemplateId;
        DeliverByOutletReminderEmailEmailTemplateId = deliverByOutletReminderEmailEmailTemplateId;
        WebhookFailedEmailTemplateId = webhookFailedEmailTemplateId;
        DisableTabTechReceiptSending = disableTabTechReceiptSending;
        // CountryCode is optional; null passes through unchecked.
        CountryCode = countryCode;
    }
}
