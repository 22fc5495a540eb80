/*
 * Carries a tax record (value, mandatory flag, nullable Deleted timestamp and per-outlet settings)
 * and answers which account ids those settings name. A null OutletSettings, which an older
 * document without the element binds to, reads as no accounts.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Taxes;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Tax", Version = "1.1")]
public partial class Tax : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Each parameter has a same-named get-only property below, so JsonConstructorConvention can
    /// map this constructor; renaming either side without the other leaves no constructor mapped.
    /// </summary>
    [JsonConstructor]
    public Tax(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        TaxValue value,
        bool isMandatory,
        DateTime? deleted,
        IReadOnlyCollection<OutletTaxSettings> outletSettings)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Value = value;
        IsMandatory = isMandatory;
        Deleted = deleted;
        OutletSettings = outletSettings;
    }

    /// <summary>
    /// First entry for the outlet wins: entries (O1, none) then (O1, B) give null here although
    /// GetAccountIds(O1) gives {B}.
    /// </summary>
    public Guid? GetAccountId(Guid outletId)
    {
        if (OutletSettings == null)
        {
            return null;
        }

        var settings = OutletSettings.FirstOrDefault(settings => settings.OutletId == outletId);

        return settings?.AccountId;
    }

    /// <summary>
    /// Distinct non-null AccountIds over all outlets, in a new set; an entry without an account
    /// adds nothing.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (OutletSettings == null)
        {
            return [];
        }

        var accountIds = new HashSet<Guid>();

        foreach (var settings in OutletSettings)
        {
            if (settings.AccountId.HasValue)
            {
                accountIds.Add(settings.AccountId.Value);
            }
        }

        return accountIds;
    }

    /// <summary>
    /// Same as above but only for entries whose OutletId matches.
    /// </summary>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (OutletSettings == null)
        {
            return [];
        }

        var accountIds = new HashSet<Guid>();

        foreach (var settings in OutletSettings.Where(settings => settings.OutletId == outletId))
        {
            if (settings.AccountId.HasValue)
            {
                accountIds.Add(settings.AccountId.Value);
            }
        }

        return accountIds;
    }

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public Guid TenantId { get; }
    public TaxValue Value { get; }
    public bool IsMandatory { get; }
    public DateTime? Deleted { get; }
    public IReadOnlyCollection<OutletTaxSettings> OutletSettings { get; }
}
