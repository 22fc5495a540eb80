using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers
{
    public partial class TenantUser : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
    }
}
