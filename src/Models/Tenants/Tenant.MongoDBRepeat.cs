/*
 * Holds the MongoDB model for a tenant, kept in the Tenant collection at version 1.0 and marked
 * archivable and cacheable. It carries the tenant's currency, sharing and type settings, disabled
 * and deleted timestamps, and pre-order automation flags. It also stores a long series of email
 * template id strings, one per kind of message, plus webhook and country settings. The JSON
 * constructor is the only code shown, and it copies each value onto the instance with no checks or
 * defaults.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Tenants
{
    [DatabaseModelProperties(DatabaseType.MongoDB, Version = "1.0", CollectionName = "Tenant")]
    public partial class Tenant : IArchiveModel, ICacheableDto
    {
        /// <summary>
        /// The deserializer matches each of these parameters to a property by name. Any parameter
        /// renamed without its property, or added without one, stops the constructor from binding
        /// stored documents.
        /// </summary>
        [JsonConstructor]
        public Tenant(Guid id, DateTime created, DateTime modified, string name, CurrencyCode currency, ShareableTypes shareableTypes, TenantTypes type, DateTime? disabled, DateTime? deleted, bool hasFlexibleTaxRate, bool useCentralControlUnit, string orderReceiptEmailTemplateId, string paymentFailedEmailTemplateId, string refundSuccessEmailTemplateId, string orderReceiptCopyEmailTemplateId, string invoicingIntegrationFailedEmailTemplateId, string invoicingIntegrationFailedSupportEmailTemplateId, string automateZReportEmailEmailTemplateId, string companyOrderWebInvoicingPendingEmailTemplateId, string companyOrderWebInvoicingApprovedEmailTemplateId, string revenueSummaryEmailEmailTemplateId, string giftCardShareEmailTemplateId, string customerWelcomeEmailTemplateId, string companyMemberInvitationEmailTemplateId, string preOrderLinkEmailTemplateId, string groupPreOrderApprovedEmailTemplateId, string groupPreOrderCanceledEmailTemplateId, bool isAvailableForStressTest, int? preOrderMaximumAttendeeCount, bool automaticallySendPreOrderLinksToHost, bool automaticallyConfirmPreOrders, bool automaticallyAcceptPreOrders, string customAOWUrl, string woltIntegrationWebhookClientSecret, string woltIntegrationWebhookId, string identityEmailVerificationEmailTemplateId, string deliverByOutletReminderEmailEmailTemplateId, string webhookFailedEmailTemplateId, bool disableTabTechReceiptSending, string countryCode)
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
            // From here on, every email template id is a plain string assigned unchanged. A
            // template missing from the stored data arrives as null or empty, and nothing here
            // replaces it.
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
            // This limit is nullable, so null passes through as "no value" rather than becoming
            // zero.
            PreOrderMaximumAttendeeCount = preOrderMaximumAttendeeCount;
            // These three pre-order switches are independent booleans, and the constructor keeps
            // them as given with no dependency enforced between them.
            AutomaticallySendPreOrderLinksToHost = automaticallySendPreOrderLinksToHost;
            AutomaticallyConfirmPreOrders = automaticallyConfirmPreOrders;
            AutomaticallyAcceptPreOrders = automaticallyAcceptPreOrders;
            CustomAOWUrl = customAOWUrl;
            // The webhook client secret and webhook id are kept on the model as ordinary string
            // properties, exactly as deserialized.
            WoltIntegrationWebhookClientSecret = woltIntegrationWebhookClientSecret;
            WoltIntegrationWebhookId = woltIntegrationWebhookId;
            IdentityEmailVerificationEmailTemplateId = identityEmailVerificationEmailTemplateId;
            DeliverByOutletReminderEmailEmailTemplateId = deliverByOutletReminderEmailEmailTemplateId;
            WebhookFailedEmailTemplateId = webhookFailedEmailTemplateId;
            DisableTabTechReceiptSending = disableTabTechReceiptSending;
            // The country code is a raw string, unlike Currency, which arrives as a CurrencyCode
            // value object.
            CountryCode = countryCode;
        }
    }
}
