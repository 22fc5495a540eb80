using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.Fees;

/// <summary>
/// Stored in the Fee collection at model version 1.1. The amount includes tax, and the tax
/// breakdown is kept in Taxes.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, Version = "1.1", CollectionName = "Fee")]
public class Fee: IArchiveModel
{
    /// <summary>
    /// Fee identifier.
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
    /// Tenant identifier the fee belongs to.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Fee name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Fee amount including tax.
    /// </summary>    
    public Money AmountInclTax { get; }
    /// <summary>
    /// Fee sort position.
    /// </summary>   
    public SortPosition Position { get; }
    /// <summary>
    /// Date and time model was archived and considered deleted.
    /// </summary>    
    public DateTime? Deleted { get; }
    /// <summary>
    /// Fee taxes.
    /// <seealso cref="FeeTax"/>
    /// </summary>
    public IReadOnlyCollection<FeeTax> Taxes { get; }
    /// <summary>
    /// Automatic fee outlet settings.
    /// <seealso cref="FeeOutletSettings"/>
    /// </summary>
    public IReadOnlyCollection<FeeOutletSettings> OutletSettings { get; }


    /// <summary>
    /// Parameters bind by name for System.Text.Json. The collections may be null in older
    /// documents, which the account lookups below allow for.
    /// </summary>
    [JsonConstructor]
    public Fee(Guid id, DateTime created, DateTime modified, Guid tenantId, string name, Money amountInclTax, SortPosition position, DateTime? deleted, IReadOnlyCollection<FeeTax> taxes, IReadOnlyCollection<FeeOutletSettings> outletSettings)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        AmountInclTax = amountInclTax;
        Position = position;
        Deleted = deleted;
        Taxes = taxes;
        OutletSettings = outletSettings;
    }


    /// <summary>
    /// Find account id from fee outlet settings.
    /// </summary>
    /// <param name="outletId">Outlet id.</param>
    /// <returns></returns>
    public Guid? GetAccountId(Guid outletId)
    {
        // Missing outlet settings mean no account, returned as null and not thrown.
        if (OutletSettings == null)
            return null;

        // The first matching setting wins, so a later duplicate entry for the same outlet is never
        // used here.
        var outletSettingItem = OutletSettings.FirstOrDefault(settings => settings.OutletId == outletId);

        return outletSettingItem?.AccountId;
    }


    /// <summary>
    /// Find all account ids for the fee settings
    /// </summary>
    /// <returns></returns>
    public HashSet<Guid> GetAccountIds()
    {
        // Always returns a set, empty when there are no settings.
        if (OutletSettings == null)
            return new HashSet<Guid>();

        var accounts = new HashSet<Guid>();
        // Entries without an account are skipped. The set removes duplicates, so accounts A, A and
        // B give {A, B}.
        foreach (var feeOutletSettings in OutletSettings)
            if (feeOutletSettings.AccountId.HasValue)
                accounts.Add(feeOutletSettings.AccountId.Value);

        return accounts;
    }


    /// <summary>
    /// Find all account ids for outletId in the fee settings
    /// </summary>
    /// <returns></returns>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (OutletSettings == null)
            return new HashSet<Guid>();

        var accounts = new HashSet<Guid>();
        // Collects every setting for the outlet, not just the first, so it can return more than
        // GetAccountId does.
        var feeOutletSettings = OutletSettings.Where(settings => settings.OutletId == outletId);

        foreach (var outletSetting in feeOutletSettings)
            if (outletSetting.AccountId.HasValue)
                accounts.Add(outletSetting.AccountId.Value);

        return accounts;
    }
}
