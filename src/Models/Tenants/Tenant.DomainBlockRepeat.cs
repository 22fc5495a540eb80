/*
 * Marks Tenant for MongoDb storage in the Tenant collection at model version 1.1 and provides the
 * JSON constructor that rebuilds one from its stored fields. The constructor copies all forty
 * arguments unchanged into same-named properties. These cover identity and timestamps, currency
 * and type settings, a long run of optional email template ids, pre-order behaviour flags,
 * integration webhook settings and a country code.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Tenants
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "Tenant",
        version: "1.1")]
    public partial class Tenant : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// Each parameter must match a property by name, ignoring case, or System.Text.Json throws
        /// on load. A property with neither a parameter here nor a setter is not filled from JSON.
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
            string? orderReceiptEmailTemplateId,
            string? paymentFailedEmailTemplateId,
            string? refundSuccessEmailTemplateId,
            string? orderReceiptCopyEmailTemplateId,
            string? invoicingIntegrationFailedEmailTemplateId,
            string? invoicingIntegrationFailedSupportEmailTemplateId,
            string? automateZReportEmailEmailTemplateId,
            string? companyOrderWebInvoicingPendingEmailTemplateId,
            string? companyOrderWebInvoicingApprovedEmailTemplateId,
            string? revenueSummaryEmailEmailTemplateId,
            string? giftCardShareEmailTemplateId,
            string? customerWelcomeEmailTemplateId,
            string? companyMemberInvitationEmailTemplateId,
            string? preOrderLinkEmailTemplateId,
            string? groupPreOrderApprovedEmailTemplateId,
            string? groupPreOrderCanceledEmailTemplateId,
            bool isAvailableForStressTest,
            int? preOrderMaximumAttendeeCount,
            bool automaticallySendPreOrderLinksToHost,
            bool automaticallyConfirmPreOrders,
            bool automaticallyAcceptPreOrders,
            string? customAOWUrl,
            string? woltIntegrationWebhookClientSecret,
            string? woltIntegrationWebhookId,
            string? identityEmailVerificationEmailTemplateId,
            string? deliverByOutletReminderEmailEmailTemplateId,
            string? webhookFailedEmailTemplateId,
            bool disableTabTechReceiptSending,
            string? countryCode)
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
            // Each email template id from here to GroupPreOrderCanceledEmailTemplateId is
            // optional, and a missing JSON property leaves it null.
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
            // PreOrderMaximumAttendeeCount is nullable and unchecked, so null, zero or negative
            // counts are all stored as given.
            PreOrderMaximumAttendeeCount = preOrderMaximumAttendeeCount;
            // The three automatic pre-order flags are independent booleans; nothing here ties them
            // to one another.
            AutomaticallySendPreOrderLinksToHost = automaticallySendPreOrderLinksToHost;
            AutomaticallyConfirmPreOrders = automaticallyConfirmPreOrders;
            AutomaticallyAcceptPreOrders = automaticallyAcceptPreOrders;
            // CustomAOWUrl is stored as given, with no check on its URL format.
            CustomAOWUrl = customAOWUrl;
            // The webhook client secret and webhook id are stored side by side but independently,
            // so either may be null while the other is set.
            WoltIntegrationWebhookClientSecret = woltIntegrationWebhookClientSecret;
            WoltIntegrationWebhookId = woltIntegrationWebhookId;
            // The template ids from here on follow the same rule as the earlier ones: they are
            // optional and null when absent from the JSON.
            IdentityEmailVerificationEmailTemplateId = identityEmailVerificationEmailTemplateId;
            DeliverByOutletReminderEmailEmailTemplateId = deliverByOutletReminderEmailEmailTemplateId;
            WebhookFailedEmailTemplateId = webhookFailedEmailTemplateId;
            // Like every non-nullable bool here, DisableTabTechReceiptSending is false when its
            // JSON property is absent.
            DisableTabTechReceiptSending = disableTabTechReceiptSending;
            // CountryCode is a plain nullable string, unlike Currency, which is a CurrencyCode
            // value object, so no format is enforced on it here.
            CountryCode = countryCode;
        }
    }
}
