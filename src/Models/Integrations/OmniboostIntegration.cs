/*
 * Immutable stored state of one integration bound to a tenant and an outlet: active flag, error
 * count, category and type key, webhook URLs, timestamps and an invoice sync flag.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

public class OmniboostIntegration : IDto
{
    [JsonConstructor]
    public OmniboostIntegration(
        Guid id,
        Guid tenantId,
        Guid outletId,
        bool isActive,
        int errorCount,
        IntegrationCategories integrationCategory,
        string integrationTypeKey,
        List<WebHookUrl> webhookUrls,
        DateTime created,
        DateTime modified, bool syncInvoices)
    {
        Id = id;
        TenantId = tenantId;
        // OutletId is required here, while PublicApiIntegration allows a null outlet.
        OutletId = outletId;
        IsActive = isActive;
        ErrorCount = errorCount;
        IntegrationCategory = integrationCategory;
        IntegrationTypeKey = integrationTypeKey;
        // The list passed in is stored by reference, so whoever holds that list can still change
        // its entries after construction.
        WebhookUrls = webhookUrls;
        Created = created;
        Modified = modified;
        SyncInvoices = syncInvoices;
    }

    public Guid Id { get; }
    public Guid TenantId { get; }
    public Guid OutletId { get; }
    public bool IsActive { get; }
    public int ErrorCount { get; }
    public IntegrationCategories IntegrationCategory { get; }
    public string IntegrationTypeKey { get; }
    public List<WebHookUrl> WebhookUrls { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public bool SyncInvoices { get; }
}
