using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups;

/// <summary>
/// Stored in the ProductGroup collection at model version 1.1. Instances are immutable once built,
/// so every change goes through a new instance created with the constructor below.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, Version = "1.1", CollectionName = "ProductGroup")]
public class ProductGroup : IArchiveModel
{
    /// <summary>
    /// Product group identifier.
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
    /// Tenant identifier the product group belongs to.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Product group name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Product group type.
    /// </summary>    
    public ProductGroupTypes Type { get; }
    /// <summary>
    /// Indicator if the product group a system product group or not.
    /// </summary> 
    public bool IsSystemProductGroup { get; }
    /// <summary>
    /// Product group taxes.
    /// <seealso cref="ProductGroupTax"/>
    /// </summary>
    public IReadOnlyCollection<ProductGroupTax> Taxes { get; }
    /// <summary>
    /// Automatic product group outlet settings.
    /// <seealso cref="ProductGroupOutletSettings"/>
    /// </summary>
    public IReadOnlyCollection<ProductGroupOutletSettings> OutletSettings { get; }
    /// <summary>
    /// Products group tags.
    /// <seealso cref="ProductGroupTag"/>
    /// </summary>
    public IReadOnlyCollection<ProductGroupTag> Tags { get; }
    /// <summary>
    /// Date and time model was archived and considered deleted.
    /// </summary>    
    public DateTime? Deleted { get; }


    /// <summary>
    /// System.Text.Json binds stored fields to these parameters by name, so renaming a parameter
    /// without renaming its property stops that field from being read back.
    /// </summary>
    [JsonConstructor]
    public ProductGroup(Guid id, DateTime created, DateTime modified, Guid tenantId, string name, DateTime? deleted, ProductGroupTypes type, bool isSystemProductGroup, IReadOnlyCollection<ProductGroupTax> taxes, IReadOnlyCollection<ProductGroupOutletSettings> outletSettings, IReadOnlyCollection<ProductGroupTag> tags)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        Deleted = deleted;
        Type = type;
        IsSystemProductGroup = isSystemProductGroup;
        Taxes = taxes;
        OutletSettings = outletSettings;
        Tags = tags;
    }

    /// <summary>
    /// Find account id from product group outlet settings.
    /// </summary>
    /// <param name="outletId">Outlet id.</param>
    /// <returns></returns>
    public Guid? GetAccountId(Guid outletId)
    {
        // A document stored without outlet settings yields null here, so a missing list reads as
        // "no account" instead of throwing.
        if (OutletSettings == null)
            return null;

        // Only the first match counts. If two settings share the outlet id, any later account id
        // is ignored.
        var outletSettingItem = OutletSettings.FirstOrDefault(settings => settings.OutletId == outletId);

        // Null when no setting matches the outlet or when the matching setting has no account id.
        return outletSettingItem?.AccountId;
    }


    /// <summary>
    /// Find all account ids for the product group settings
    /// </summary>
    /// <returns></returns>
    public HashSet<Guid> GetAccountIds()
    {
        // Callers always get a set, never null, so they can iterate or merge without checks.
        if (OutletSettings == null)
            return new HashSet<Guid>();

        var accounts = new HashSet<Guid>();
        // Settings without an account id are skipped. The set removes duplicates, so two outlets
        // on account A and one on B give {A, B}.
        foreach (var productGroupOutletSettings in OutletSettings)
            if (productGroupOutletSettings.AccountId.HasValue)
                accounts.Add(productGroupOutletSettings.AccountId.Value);

        return accounts;
    }


    /// <summary>
    /// Find all account ids for outletId in the product group settings
    /// </summary>
    /// <returns></returns>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (OutletSettings == null)
            return new HashSet<Guid>();

        var accounts = new HashSet<Guid>();
        // Unlike GetAccountId, this collects every setting for the outlet, so duplicate outlet
        // entries with different accounts all show up.
        var productGroupOutletSettings = OutletSettings.Where(settings => settings.OutletId == outletId);

        foreach (var productGroupOutletSetting in productGroupOutletSettings)
            if (productGroupOutletSetting.AccountId.HasValue)
                accounts.Add(productGroupOutletSetting.AccountId.Value);

        return accounts;
    }
}
