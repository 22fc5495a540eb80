/*
 * Stores integrations of different kinds in one MongoDB collection, Integration at version 1.1, as
 * a shared envelope: id, tenant, optional outlet, active flag, a type tag, and the full typed
 * integration as a JsonNode in Settings. The typed constructors fill the envelope from an
 * OmniboostIntegration or a PublicApiIntegration, and the explicit casts turn it back into that
 * type after checking the tag. Both directions call JsonSerializer with default options, so
 * changing options on one side without the other breaks the round trip.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Integration", Version = "1.1")]
public partial class Integration : IArchiveModel
{
    /// <summary>
    /// Used when reading stored JSON. Type and Settings are accepted as given, so a Settings
    /// payload that does not match its Type only surfaces when a cast deserializes it.
    /// </summary>
    [JsonConstructor]
    public Integration(
        Guid id,
        Guid tenantId,
        Guid? outletId,
        bool isActive,
        IntegrationTypes type,
        JsonNode settings)
    {
        Id = id;
        TenantId = tenantId;
        OutletId = outletId;
        IsActive = isActive;
        Type = type;
        Settings = settings;
    }

    /// <summary>
    /// Add a new Integration from a Omniboost integration
    /// </summary>
    /// <param name="omniboostIntegration"></param>
    public Integration(OmniboostIntegration omniboostIntegration)
    {
        Id = omniboostIntegration.Id;
        TenantId = omniboostIntegration.TenantId;
        OutletId = omniboostIntegration.OutletId;
        IsActive = omniboostIntegration.IsActive;
        Type = IntegrationTypes.Omniboost;
        // Settings holds the whole object, including the fields copied above, and the casts read
        // only Settings. So the envelope's top-level Id, TenantId, OutletId and IsActive do not
        // feed back into a cast result.
        Settings = JsonSerializer.SerializeToNode(omniboostIntegration);
    }

    /// <summary>
    /// Add a new Integration from a PublicApi integration
    /// </summary>
    /// <param name="publicApiIntegration"></param>
    public Integration(PublicApiIntegration publicApiIntegration)
    {
        Id = publicApiIntegration.Id;
        TenantId = publicApiIntegration.TenantId;
        OutletId = publicApiIntegration.OutletId;
        IsActive = publicApiIntegration.IsActive;
        Type = IntegrationTypes.PublicApi;
        Settings = JsonSerializer.SerializeToNode(publicApiIntegration);
    }

    // Cast operators for specific integration types
    public static explicit operator PublicApiIntegration(Integration wrapper)
    {
        // The tag is checked before deserializing, so casting an Omniboost envelope to
        // PublicApiIntegration throws InvalidCastException instead of reading the other type's
        // JSON.
        if (wrapper.Type != IntegrationTypes.PublicApi)
        {
            throw new InvalidCastException($"Cannot cast {wrapper.Type} to {nameof(PublicApiIntegration)}");
        }

        // A JSON null in Settings deserializes to null, which is turned into
        // InvalidOperationException. JSON that does not fit the type makes JsonSerializer throw on
        // its own.
        return JsonSerializer.Deserialize<PublicApiIntegration>(wrapper.Settings) ??
               throw new InvalidOperationException($"Failed to deserialize {nameof(PublicApiIntegration)}");
    }

    public static explicit operator OmniboostIntegration(Integration wrapper)
    {
        // Mirrors the PublicApiIntegration cast, using the Omniboost tag and type.
        if (wrapper.Type != IntegrationTypes.Omniboost)
        {
            throw new InvalidCastException($"Cannot cast {wrapper.Type} to {nameof(OmniboostIntegration)}");
        }

        return JsonSerializer.Deserialize<OmniboostIntegration>(wrapper.Settings) ??
               throw new InvalidOperationException($"Failed to deserialize {nameof(OmniboostIntegration)}");
    }
}
