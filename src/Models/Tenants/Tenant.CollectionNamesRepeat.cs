/*
 * A tenant record stored in a MongoDB collection named by the attribute, at version 1.0. It holds
 * the tenant's currency, type, feature flags, pre-order settings, integration values and a long
 * run of optional email template ids. Its only behavior is the JSON constructor: System.Text.Json
 * supplies the values matched to properties by name, and the constructor assigns each to its
 * property. Nothing is validated or defaulted, so whatever the stored JSON holds lands on the
 * object as it is, including null for the many optional strings.
 */
using Weltetor.Wildcat.Domain.Abstractions.Consts;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Tenants;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = MongoDbCollectionNames.Tenant, Version = "1.0")]
public partial class Tenant : IArchiveModel
{
    /// <summary>
    /// Adding a setting means adding a parameter here and a property of the same name, because the
    /// serializer binds parameters to properties by name and fails on a parameter it cannot match.
    /// Parameter order is free for JSON, but fixed for any direct caller.
    /// </summary>
    [JsonConstructor]
public Tenant(Guid id, DateTime created, DateTime modified, string name, CurrencyCode currency, ShareableTypes shareableTypes, TenantTypes type, DateTime? disabled, DateTime? deleted, bool hasFlexibleTaxRate, bool useCentralControlUnit, string? orderReceiptEmailTemplateId, string? paymentFailedEmailTemplateId, string? refundSuccessEmailTemplateId, string? orderReceiptCopyEmailTemplateId, string? invoicingIntegrationFailedEmailTemplateId, string? invoicingIntegrationFailedSupportEmailTemplateId, string? automateZReportEmailEmailTemplateId, string? companyOrderWebInvoicingPendingEmailTemplateId, string? companyOrderWebInvoicingApprovedEmailTemplateId, string? revenueSummaryEmailEmailTemplateId, string? giftCardShareEmailTemplateId, string? customerWelcomeEmailTemplateId, string? companyMemberInvitationEmailTemplateId, string? preOrderLinkEmailTemplateId, string? groupPreOrderApprovedEmailTemplateId, string? groupPreOrderCanceledEmailTemplateId, bool isAvailableForStressTest, int? preOrderMaximumAttendeeCount, bool automaticallySendPreOrderLinksToHost, bool automaticallyConfirmPreOrders, bool automaticallyAcceptPreOrders, string? customAOWUrl, string? woltIntegrationWebhookClientSecret, string? woltIntegrationWebhookId, string? identityEmailVerificationEmailTemplateId, string? deliverByOutletReminderEmailEmailTemplateId, string? webhookFailedEmailTemplateId, bool disableTabTechReceiptSending, string? countryCode)
    {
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
        // The template ids from here to GroupPreOrderCanceledEmailTemplateId, and the four further
        // template ids below, are nullable strings stored without any checks.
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
        // This is a nullable int, so an absent maximum stays null rather than becoming zero.
        PreOrderMaximumAttendeeCount = preOrderMaximumAttendeeCount;
        AutomaticallySendPreOrderLinksToHost = automaticallySendPreOrderLinksToHost;
        AutomaticallyConfirmPreOrders = automaticallyConfirmPreOrders;
        AutomaticallyAcceptPreOrders = automaticallyAcceptPreOrders;
        CustomAOWUrl = customAOWUrl;
        // The webhook secret and id are nullable strings held on the record like every other
        // field.
        WoltIntegrationWebhookClientSecret = woltIntegrationWebhookClientSecret;
        WoltIntegrationWebhookId = woltIntegrationWebhookId;
        IdentityEmailVerificationEmailTemplateId = identityEmailVerificationEmailTemplateId;
        DeliverByOutletReminderEmailEmailTemplateId = deliverByOutletReminderEmailEmailTemplateId;
        WebhookFailedEmailTemplateId = webhookFailedEmailTemplateId;
        DisableTabTechReceiptSending = disableTabTechReceiptSending;
        // CountryCode is a nullable string, while Currency arrives as a CurrencyCode value.
        CountryCode = countryCode;
    }
}
