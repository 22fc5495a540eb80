using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

/// <summary>
/// Stored in the Integration collection at model version 1.1. This is a generic envelope: Type
/// tells which concrete settings class the JSON in Settings holds.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, Version = "1.1", CollectionName = "Integration")]
public class Integration : IArchiveModel
{
    /// <summary>
    /// Integration identifier.
    /// </summary>    
    public Guid Id { get; }
    /// <summary>
    /// Tenant identifier.
    /// </summary>    
    public Guid TenantId { get; }
    /// <summary>
    /// Outlet identifier.
    /// </summary>    
    public Guid? OutletId { get; }
    /// <summary>
    /// Integration activity. 
    /// </summary>    
    public bool IsActive { get; }      
    /// <summary>
    /// Integration type.
    /// </summary>    
    public IntegrationTypes Type { get; }
    /// <summary>
    /// Integration settings.
    /// </summary>    
    public JsonNode Settings { get; }


    /// <summary>
    /// Used when reading from the database. Type and Settings must agree, or the explicit
    /// conversions below throw.
    /// </summary>
    [JsonConstructor]
    public Integration(Guid id, Guid tenantId, Guid? outletId, bool isActive, IntegrationTypes type, JsonNode settings)
    {
        Id = id;
        TenantId = tenantId;
        OutletId = outletId;
        IsActive = isActive;
        Type = type;
        Settings = settings;
    }

    /// <summary>
    /// Creates a wrapper for OmniboostIntegration
    /// </summary>
    public Integration(OmniboostIntegration omniboostIntegration)
    {
        Id = omniboostIntegration.Id;
        TenantId = omniboostIntegration.TenantId;
        OutletId = omniboostIntegration.OutletId;
        IsActive = omniboostIntegration.IsActive;
        Type = IntegrationTypes.Omniboost;
        // The whole integration object, including Id and TenantId, is serialized into Settings, so
        // those values are stored twice.
        Settings = JsonSerializer.SerializeToNode(omniboostIntegration);
    }


    /// <summary>
    /// Creates a wrapper for PublicApiIntegration
    /// </summary>
    public Integration(PublicApiIntegration publicApiIntegration)
    {
        Id = publicApiIntegration.Id;
        TenantId = publicApiIntegration.TenantId;
        OutletId = publicApiIntegration.OutletId;
        IsActive = publicApiIntegration.IsActive;
        Type = IntegrationTypes.PublicApi;
        Settings = JsonSerializer.SerializeToNode(publicApiIntegration);
    }


    /// <summary>
    /// Converts the wrapper back to PublicApiIntegration
    /// </summary>
    public static explicit operator PublicApiIntegration(Integration wrapper)
    {
        // Checks Type before deserializing, so a mismatched wrapper fails clearly instead of
        // yielding a half-filled object.
        if (wrapper.Type != IntegrationTypes.PublicApi)
            throw new InvalidCastException($"Cannot cast {wrapper.Type} to {nameof(PublicApiIntegration)}");

        // Deserializing a JSON null gives null, which is turned into an exception here so the cast
        // never returns null.
        return JsonSerializer.Deserialize<PublicApiIntegration>(wrapper.Settings) 
               ?? throw new InvalidOperationException("Failed to deserialize PublicApiIntegration");
    }

    /// <summary>
    /// Converts the wrapper back to OmniboostIntegration
    /// </summary>
    public static explicit operator OmniboostIntegration(Integration wrapper)
    {
        // Same guard as the PublicApi conversion, so each wrapper converts only to its own type.
        if (wrapper.Type != IntegrationTypes.Omniboost)
            throw new InvalidCastException($"Cannot cast {wrapper.Type} to {nameof(OmniboostIntegration)}");

        return JsonSerializer.Deserialize<OmniboostIntegration>(wrapper.Settings)
               ?? throw new InvalidOperationException("Failed to deserialize OmniboostIntegration");
    }
}
