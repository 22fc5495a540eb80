/*
 * Immutable stored state of a public API integration for a tenant, optionally tied to one outlet:
 * active flag, error count, category, webhook URLs, the integrator, a product template flag, email
 * and SMS override settings, an HMAC secret, an optional tenant user name and an invoice sync
 * flag. It composes the nested Integrator, WebHookUrl, EmailOverrideSettings and
 * SmsOverrideSettings models.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

public class PublicApiIntegration : IDto
{
    [JsonConstructor]
    public PublicApiIntegration(
        Guid id,
        Guid tenantId,
        Guid? outletId,
        bool isActive,
        int errorCount,
        IntegrationCategories integrationCategory,
        List<WebHookUrl> webhookUrls,
        Integrator integrator,
        bool useProductJsonTemplate,
        string hmacSecret,
        EmailOverrideSettings emailOverrideSettings,
        SmsOverrideSettings smsOverrideSettings,
        string? integrationTenantUserName,
        DateTime created,
        DateTime modified,
        bool syncInvoices)
    {
        Id = id;
        TenantId = tenantId;
        // OutletId is nullable here, unlike in OmniboostIntegration, so an entry need not name an
        // outlet.
        OutletId = outletId;
        IsActive = isActive;
        ErrorCount = errorCount;
        IntegrationCategory = integrationCategory;
        // As with the other list fields, the given list is kept by reference rather than copied.
        WebhookUrls = webhookUrls;
        Integrator = integrator;
        UseProductJsonTemplate = useProductJsonTemplate;
        // The parameter hmacSecret binds to HMACSecret because System.Text.Json matches
        // constructor parameters to properties ignoring case.
        HMACSecret = hmacSecret;
        EmailOverrideSettings = emailOverrideSettings;
        SmsOverrideSettings = smsOverrideSettings;
        IntegrationTenantUserName = integrationTenantUserName;
        Created = created;
        Modified = modified;
        SyncInvoices = syncInvoices;
    }

    public Guid Id { get; }
    public Guid TenantId { get; }
    public Guid? OutletId { get; }
    public bool IsActive { get; }
    public int ErrorCount { get; }
    public IntegrationCategories IntegrationCategory { get; }
    public List<WebHookUrl> WebhookUrls { get; }
    public Integrator Integrator { get; }
    public bool UseProductJsonTemplate { get; }
    public string? HMACSecret { get; }
    public EmailOverrideSettings EmailOverrideSettings { get; }
    public SmsOverrideSettings SmsOverrideSettings { get; }
    public string? IntegrationTenantUserName { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public bool SyncInvoices { get; }
}
