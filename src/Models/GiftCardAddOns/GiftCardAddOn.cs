/*
 * Holds the gift card add-on settings for the MongoDB collection named GiftCardAddOn, version 1.0,
 * built by System.Text.Json through the [JsonConstructor] constructor. All properties except
 * ArchiveMetadata are get-only. OutletId and the account and image ids are nullable, so an
 * instance can exist with no outlet set.
 */
namespace Weltetor.Wildcat.MongoDb.Models.GiftCardAddOns;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "GiftCardAddOn", Version = "1.0")]
public partial class GiftCardAddOn : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GiftCardAddOn"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="tenantId">.</param>
    /// <param name="outletId">.</param>
    /// <param name="isActive">.</param>
    /// <param name="integrationType">.</param>
    /// <param name="sellGiftCardsInPos">.</param>
    /// <param name="sellGiftCardsOnline">.</param>
    /// <param name="giftCardValidityPeriod">.</param>
    /// <param name="overdueGiftCardAccountId">.</param>
    /// <param name="bannerImage">.</param>
    /// <param name="predefinedAmounts">.</param>
    /// <param name="allowSMSSharing">.</param>
    [JsonConstructor]
    public GiftCardAddOn(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        Guid? outletId,
        bool isActive,
        IntegrationTypes integrationType,
        bool sellGiftCardsInPos,
        bool sellGiftCardsOnline,
        int giftCardValidityPeriod,
        Guid? overdueGiftCardAccountId,
        Guid? bannerImage,
        IReadOnlyCollection<decimal> predefinedAmounts,
        bool allowSMSSharing)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.OutletId = outletId;
        this.IsActive = isActive;
        this.IntegrationType = integrationType;
        this.SellGiftCardsInPos = sellGiftCardsInPos;
        this.SellGiftCardsOnline = sellGiftCardsOnline;
        this.GiftCardValidityPeriod = giftCardValidityPeriod;
        this.OverdueGiftCardAccountId = overdueGiftCardAccountId;
        this.BannerImage = bannerImage;
        // A null predefinedAmounts becomes an empty List<decimal>, so PredefinedAmounts is never
        // null; a non-null input is kept as the same instance, not copied, so passing an array of
        // 100 and 200 exposes those two values directly.
        this.PredefinedAmounts = predefinedAmounts ?? new List<decimal>();
        this.AllowSMSSharing = allowSMSSharing;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public Guid TenantId { get; }
    public Guid? OutletId { get; }
    public bool IsActive { get; }
    public IntegrationTypes IntegrationType { get; }
    public bool SellGiftCardsInPos { get; }
    public bool SellGiftCardsOnline { get; }
    /// <summary>
    /// Stored as a plain int exactly as passed; nothing here checks its range, so zero or negative
    /// values are kept.
    /// </summary>
    public int GiftCardValidityPeriod { get; }
    public Guid? OverdueGiftCardAccountId { get; }
    public Guid? BannerImage { get; }
    /// <summary>
    /// The interface type hides add and remove, but the underlying collection is whatever was
    /// passed in, or the empty List made by the constructor.
    /// </summary>
    public IReadOnlyCollection<decimal> PredefinedAmounts { get; }
    public bool AllowSMSSharing { get; }
}
