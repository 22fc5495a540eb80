/*
 * Two immutable boolean flags, ShowSwish and ShowVipps, each set once by the constructor and read
 * back unchanged.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

public class AdyenPaymentSettings : IDto
{
    [JsonConstructor]
    public AdyenPaymentSettings(bool showSwish, bool showVipps)
    {
        ShowSwish = showSwish;
        ShowVipps = showVipps;
    }

    public bool ShowSwish { get; }
    public bool ShowVipps { get; }
}
