using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Models.ApiTokens;

namespace Weltetor.Wildcat.MongoDb.Models.ApiTokens;

/// <summary>
/// Defines a mongo DB database model for storing api token information.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "ApiToken", Version = "1.0")]
public class ApiToken
    : ApiTokenDto, IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Constructor to support deserialization from mongo.
    /// </summary>
    /// <param name="id">Id of the api token.</param>
    /// <param name="tenantId">Id of the tenant.</param>
    /// <param name="outletId">Id of the tenant outlet. (Optional)</param>
    /// <param name="created">Date and time when the api token was created.</param>
    /// <param name="modified">Date and time when the api token was last modified.</param>
    /// <param name="disabled">Date and time when the api token was disabled/deleted. (Optional)</param>
    /// <param name="name">Name/Description of the api token.</param>
    /// <param name="accessToken">Uniquely generated token string.</param>
    /// <param name="isDisabled">Value indicating whether the token has been disabled.</param>
    [JsonConstructor]
    public ApiToken(Guid id, Guid tenantId, Guid? outletId, DateTime created, DateTime modified, DateTime? disabled, string name, Guid accessToken, bool isDisabled)
        : base(id, tenantId, outletId, created, modified, disabled, name, accessToken, isDisabled)
    {
    }

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="apiTokenDto">Information about the api token.</param>
    public ApiToken(ApiTokenDto apiTokenDto)
        : base(
            apiTokenDto.Id,
            apiTokenDto.TenantId,
            apiTokenDto.OutletId,
            apiTokenDto.Created,
            apiTokenDto.Modified,
            apiTokenDto.Disabled,
            apiTokenDto.Name,
            apiTokenDto.AccessToken,
            apiTokenDto.IsDisabled)
    {
    }
}
