namespace Weltetor.Wildcat.MongoDb.Models.FortnoxIntegrations;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "FortnoxIntegration", Version = "1.1")]
public partial class FortnoxIntegration : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FortnoxIntegration"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="tenantId">.</param>
    /// <param name="outletId">.</param>
    /// <param name="syncCustomers">.</param>
    /// <param name="syncZReports">.</param>
    /// <param name="syncInvoices">.</param>
    /// <param name="voucherSeries">.</param>
    /// <param name="administrativeEmail">.</param>
    /// <param name="sendSupportEmail">.</param>
    /// <param name="syncDuplicateCustomers">.</param>
    [JsonConstructor]
    public FortnoxIntegration(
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
        string administrativeEmail,
        bool sendSupportEmail,
        bool syncDuplicateCustomers)
    {
        // Unlike several other records, outletId here is a non-nullable Guid. Every Fortnox record
        // is therefore tied to one outlet; an absent value becomes Guid.Empty.
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.OutletId = outletId;
        this.SyncCustomers = syncCustomers;
        this.SyncZReports = syncZReports;
        // The assignment order differs from the parameter order, which has no effect. Each value
        // goes to its own property, and voucherSeries and administrativeEmail are not validated.
        this.VoucherSeries = voucherSeries;
        this.SyncInvoices = syncInvoices;
        CreateOrder = createOrder;
        this.AdministrativeEmail = administrativeEmail;
        this.SendSupportEmail = sendSupportEmail;
        this.SyncDuplicateCustomers = syncDuplicateCustomers;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }
}
