namespace Weltetor.Wildcat.MongoDb.Models.Fees;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Fee", Version = "1.1")]
public partial class Fee : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Fee"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="tenantId">.</param>
    /// <param name="name">.</param>
    /// <param name="amountInclTax">.</param>
    /// <param name="position">.</param>
    /// <param name="deleted">.</param>
    /// <param name="taxes">The taxes, <see cref="FeeTax">click here</see> for details.</param>
    /// <param name="outletSettings">The settings per outlet.</param>
    [JsonConstructor]
    public Fee(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        Money amountInclTax,
        SortPosition position,
        DateTime? deleted,
        IReadOnlyCollection<FeeTax> taxes,
        IReadOnlyCollection<FeeOutletSettings> outletSettings)
    {
        // Taxes and outlet settings may arrive null from storage. The account lookups below guard
        // against a null OutletSettings.
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.Name = name;
        this.AmountInclTax = amountInclTax;
        this.Position = position;
        this.Deleted = deleted;
        this.Taxes = taxes;
        this.OutletSettings = outletSettings;
    }

    /// <summary>
    /// Gets the account id for a specific outlet.
    /// </summary>
    /// <param name="outletId">The outlet id.</param>
    /// <returns>The account id for the specified outlet, or null if not found.</returns>
    public Guid? GetAccountId(Guid outletId)
    {
        // Returns the first matching outlet's account only. Later duplicate entries for the same
        // outlet are ignored. The result is null when there are no settings, no match, or the
        // match has no account.
        return this.OutletSettings?.FirstOrDefault(settings => settings.OutletId == outletId)?.AccountId;
    }

    /// <summary>
    /// Gets all unique account ids across all outlets.
    /// </summary>
    /// <returns>A collection of all unique account ids.</returns>
    public HashSet<Guid> GetAccountIds()
    {
        // A null collection yields an empty set rather than null, so callers can always enumerate
        // the result.
        if (this.OutletSettings == null)
        {
            return new HashSet<Guid>();
        }

        var accountIds = new HashSet<Guid>();

        // Entries without an account are skipped, and the set drops repeats. For example, accounts
        // A, A and none give a set with just A.
        foreach (var setting in this.OutletSettings)
        {
            if (setting.AccountId.HasValue)
            {
                accountIds.Add(setting.AccountId.Value);
            }
        }

        return accountIds;
    }

    /// <summary>
    /// Gets the account ids for a specific outlet.
    /// </summary>
    /// <param name="outletId">The outlet id.</param>
    /// <returns>A collection of account ids for the specified outlet.</returns>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (this.OutletSettings == null)
        {
            return new HashSet<Guid>();
        }

        var accountIds = new HashSet<Guid>();
        // Unlike GetAccountId, this collects accounts from every entry for the outlet, not just
        // the first. Two entries for one outlet with accounts A and B give {A, B}.
        var outletSettings = this.OutletSettings.Where(settings => settings.OutletId == outletId);

        foreach (var setting in outletSettings)
        {
            if (setting.AccountId.HasValue)
            {
                accountIds.Add(setting.AccountId.Value);
            }
        }

        return accountIds;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }
}
