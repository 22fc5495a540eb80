using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.Shared.ValueObjects;

/// <summary>The product as it was ordered.</summary>
public record OrderedProduct(ProductTypes ProductType, bool UseBasePrice);
