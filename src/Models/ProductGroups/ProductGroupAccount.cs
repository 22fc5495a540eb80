using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups
{
    /// <summary>
    /// An account entry of a product group; nothing here reads its fields.
    /// </summary>
    public class ProductGroupAccount : IDto
    {
    }
}
