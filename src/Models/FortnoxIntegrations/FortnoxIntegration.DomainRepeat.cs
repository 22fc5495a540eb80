/*
 * Rebuilds a FortnoxIntegration from JSON in the MongoDB collection FortnoxIntegration at version
 * 1.0. It holds one outlet's flags for syncing customers, Z reports, invoices and duplicate
 * customers, plus the voucher series, order creation and support email settings.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.FortnoxIntegrations;

[Domain.Abstractions.Databases.DatabaseModelProperties(Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "FortnoxIntegration", Version = "1.0")]
public partial class FortnoxIntegration : IArchiveModel
{
    /// <summary>
    /// Unlike the other archive models in this set, this constructor takes no deleted argument.
    /// createOrder and administrativeEmail are nullable and stay null when not supplied.
    /// </summary>
    [JsonConstructor]
    public FortnoxIntegration
    (
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        Guid outletId,
        bool syncCustomers,
        bool syncZReports,
        bool syncInvoices,
        string voucherSeries,
        bool? createOrder,
        string? administrativeEmail,
        bool sendSupportEmail,
        bool syncDuplicateCustomers
    )
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        OutletId = outletId;
        SyncCustomers = syncCustomers;
        SyncZReports = syncZReports;
        VoucherSeries = voucherSeries;
        SyncInvoices = syncInvoices;
        CreateOrder = createOrder;
        AdministrativeEmail = administrativeEmail;
        SendSupportEmail = sendSupportEmail;
        SyncDuplicateCustomers = syncDuplicateCustomers;
    }
}
