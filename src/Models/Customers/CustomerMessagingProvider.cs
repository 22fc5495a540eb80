/*
 * Immutable record of one messaging provider registration: the provider type, the external
 * identifier it uses, an optional app id and timestamps.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Models.Users.Customers;
using Newtonsoft.Json;

namespace Weltetor.Wildcat.MongoDb.Models.Customers;

public class CustomerMessagingProvider : IDto
{
    /// <summary>
    /// The Newtonsoft.Json attribute makes Newtonsoft build the object here, matching JSON property
    /// names to these parameter names.
    /// </summary>
    [JsonConstructor]
    public CustomerMessagingProvider(
        Guid id,
        DateTime created,
        DateTime modified,
        string externalIdentifier,
        string? appId,
        MessagingProviderTypes type)
    {
        Id = id;
        Created = created;
        Modified = modified;
        ExternalIdentifier = externalIdentifier;
        AppId = appId;
        Type = type;
    }

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public string ExternalIdentifier { get; }
    public string? AppId { get; }
    public MessagingProviderTypes Type { get; }
}
