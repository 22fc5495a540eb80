using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.FortnoxIntegrations;

/// <summary>
/// Stored in the FortnoxIntegration collection at model version 1.1. Only VoucherSeries is
/// settable, so it alone can change after construction.
/// </summary>
public partial class FortnoxIntegration : IArchiveModel
{
    /// <summary>
    /// Fortnox integration identifier.
    /// </summary>    
    public Guid Id { get; }
    /// <summary>
    /// Date and time model was created.
    /// </summary>    
    public DateTime Created { get; }
    /// <summary>
    /// Date and time model was last modified.
    /// </summary>    
    public DateTime Modified { get; }
    /// <summary>
    /// Tenant identifier the model belongs to.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Outlet identifier the model belongs to.
    /// </summary>    
    public Guid OutletId { get; }
    /// <summary>
    /// Controls if integration should sync customers to Fortnox.
    /// </summary>   
    public bool SyncCustomers { get; }
    /// <summary>
    /// Controls if integration should sync Z-reports to Fortnox.
    /// </summary>   
    public bool SyncZReports { get; }
    /// <summary>
    /// Controls if integration should sync invoices to Fortnox.
    /// </summary>   
    public bool SyncInvoices { get; }    
    /// <summary>
    /// Voucher series used for Z-reports in Fortnox.
    /// </summary>    
    public string VoucherSeries { get; set; }
    /// <summary>
    /// Controls if an order should be created in Fortnox for invoices.
    /// </summary>   
    public bool? CreateOrder { get; }
    /// <summary>
    /// Email address of the Fortnox administrator, used for sending mail.
    /// </summary>   
    public string AdministrativeEmail { get; }
    /// <summary>
    /// Controls if support email should be sent to Fortnox.
    /// </summary>   
    public bool SendSupportEmail { get; }
    /// <summary>
    /// Controls if duplicate customers are allowed in Fortnox.
    /// </summary>   
    public bool SyncDuplicateCustomers { get; }
}
