namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Integration", Version = "1.2")]
public partial class Integration : IArchiveModel
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Integration"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="tenantId">.</param>
    /// <param name="outletId">.</param>
    /// <param name="isActive">.</param>
    /// <param name="type">.</param>
    /// <param name="settings">.</param>
    [JsonConstructor]
    public Integration(
        Guid id,
        Guid tenantId,
        Guid? outletId,
        bool isActive,
        IntegrationTypes type,
        JsonNode settings)
    {
        // The settings node is stored as given. Its shape must match the type named by Type,
        // because the explicit conversions below deserialize it according to that value alone.
        this.Id = id;
        this.TenantId = tenantId;
        this.OutletId = outletId;
        this.IsActive = isActive;
        this.Type = type;
        this.Settings = settings;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Integration"/> class from an Omniboost integration.
    /// </summary>
    /// <param name="omniboostIntegration">.</param>
    public Integration(OmniboostIntegration omniboostIntegration)
    {
        // The wrapper copies the shared identity fields out of the specific integration. The full
        // object, including those same fields, is also serialized into Settings. Both copies must
        // stay in step, because converting back reads only Settings.
        this.Id = omniboostIntegration.Id;
        this.TenantId = omniboostIntegration.TenantId;
        this.OutletId = omniboostIntegration.OutletId;
        this.IsActive = omniboostIntegration.IsActive;
        // Type is fixed here rather than taken from the input. It is the tag the Omniboost
        // conversion checks before deserializing.
        this.Type = IntegrationTypes.Omniboost;
        this.Settings = JsonSerializer.SerializeToNode(omniboostIntegration);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Integration"/> class from a public Api integration.
    /// </summary>
    /// <param name="publicApiIntegration">.</param>
    public Integration(PublicApiIntegration publicApiIntegration)
    {
        this.Id = publicApiIntegration.Id;
        this.TenantId = publicApiIntegration.TenantId;
        this.OutletId = publicApiIntegration.OutletId;
        this.IsActive = publicApiIntegration.IsActive;
        // The tag must match the one the PublicApiIntegration conversion operator checks. If the
        // two differ, a wrapper built here can never be converted back.
        this.Type = IntegrationTypes.PublicApi;
        this.Settings = JsonSerializer.SerializeToNode(publicApiIntegration);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Integration"/> class from a Retain24 integration.
    /// </summary>
    /// <param name="retain24Integration">.</param>
    public Integration(Retain24Integration retain24Integration)
    {
        this.Id = retain24Integration.Id;
        this.TenantId = retain24Integration.TenantId;
        this.OutletId = retain24Integration.OutletId;
        this.IsActive = retain24Integration.IsActive;
        this.Type = IntegrationTypes.Retain24;
        this.Settings = JsonSerializer.SerializeToNode(retain24Integration);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Integration"/> class from a MPS GiftCard integration.
    /// </summary>
    /// <param name="mpsGiftCardIntegration">.</param>
    public Integration(MpsGiftCardIntegration mpsGiftCardIntegration)
    {
        this.Id = mpsGiftCardIntegration.Id;
        this.TenantId = mpsGiftCardIntegration.TenantId;
        this.OutletId = mpsGiftCardIntegration.OutletId;
        this.IsActive = mpsGiftCardIntegration.IsActive;
        this.Type = IntegrationTypes.MpsGiftCard;
        this.Settings = JsonSerializer.SerializeToNode(mpsGiftCardIntegration);
    }

    /// <summary>Explicitly converts an <see cref="Integration">Integration</see> to a <see cref="PublicApiIntegration">Public Api integration</see>.</summary>
    /// <param name="wrapper">The wrapper.</param>
    /// <returns>.</returns>
    public static explicit operator PublicApiIntegration(Integration wrapper)
    {
        // Checking the tag first turns a mismatched kind into an InvalidCastException. Without the
        // check, the settings would be deserialized into the wrong shape. A JSON null in Settings
        // deserializes to null, and that case is reported as InvalidOperationException. A null
        // wrapper is not guarded and fails on the Type access.
        return wrapper.Type != IntegrationTypes.PublicApi
            ? throw new InvalidCastException($"Cannot cast {wrapper.Type} to {nameof(PublicApiIntegration)}")
            : JsonSerializer.Deserialize<PublicApiIntegration>(wrapper.Settings) ?? throw new InvalidOperationException("Failed to deserialize PublicApiIntegration");
    }

    /// <summary>Explicitly converts an <see cref="Integration">Integration</see> to a <see cref="OmniboostIntegration">Omniboost integration</see>.</summary>
    /// <param name="wrapper">The wrapper.</param>
    /// <returns>.</returns>
    public static explicit operator OmniboostIntegration(Integration wrapper)
    {
        // This uses the same pattern as the other conversions: the tag is checked, then Settings
        // is deserialized, and a null result throws. Each new integration kind needs a constructor
        // and a conversion operator that use the same tag.
        return wrapper.Type != IntegrationTypes.Omniboost
            ? throw new InvalidCastException($"Cannot cast {wrapper.Type} to {nameof(OmniboostIntegration)}")
            : JsonSerializer.Deserialize<OmniboostIntegration>(wrapper.Settings) ?? throw new InvalidOperationException("Failed to deserialize OmniboostIntegration");
    }

    /// <summary>Explicitly converts an <see cref="Integration">Integration</see> to a <see cref="Retain24Integration">Retain24 integration</see>.</summary>
    /// <param name="wrapper">The wrapper.</param>
    /// <returns>.</returns>
    public static explicit operator Retain24Integration(Integration wrapper)
    {
        return wrapper.Type != IntegrationTypes.Retain24
            ? throw new InvalidCastException($"Cannot cast {wrapper.Type} to {nameof(Retain24Integration)}")
            : JsonSerializer.Deserialize<Retain24Integration>(wrapper.Settings) ?? throw new InvalidOperationException("Failed to deserialize Retain24Integration");
    }

    /// <summary>Explicitly converts an <see cref="Integration">Integration</see> to a <see cref="MpsGiftCardIntegration">MPS GiftCard integration</see>.</summary>
    /// <param name="wrapper">The wrapper.</param>
    /// <returns>.</returns>
    public static explicit operator MpsGiftCardIntegration(Integration wrapper)
    {
        return wrapper.Type != IntegrationTypes.MpsGiftCard
            ? throw new InvalidCastException($"Cannot cast {wrapper.Type} to {nameof(MpsGiftCardIntegration)}")
            : JsonSerializer.Deserialize<MpsGiftCardIntegration>(wrapper.Settings) ?? throw new InvalidOperationException("Failed to deserialize MpsGiftCardIntegration");
    }
}
