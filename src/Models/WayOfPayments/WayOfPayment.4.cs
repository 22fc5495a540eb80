using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments
{
    public partial class WayOfPayment : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
    }
}
