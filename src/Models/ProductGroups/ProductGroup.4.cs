using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups
{
    public partial class ProductGroup : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
    }
}
