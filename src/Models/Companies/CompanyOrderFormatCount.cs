/*
 * Immutable DTO holding a count for one order format; the Newtonsoft.Json attribute binds both
 * values by constructor parameter name.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Newtonsoft.Json;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

public class CompanyOrderFormatCount : IDto
{
    [JsonConstructor]
    public CompanyOrderFormatCount(OrderFormats orderFormat, long count)
    {
        OrderFormat = orderFormat;
        Count = count;
    }

    public OrderFormats OrderFormat { get; }
    public long Count { get; }
}
