/*
 * Immutable set of three tipping percentage slots, each made of an enabled flag and an integer
 * value.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Outlets;

public class AOTippingPercentages : IDto
{
    [JsonConstructor]
    public AOTippingPercentages(bool percentage1Enabled, int percentage1Value, bool percentage2Enabled,
        int percentage2Value, bool percentage3Enabled, int percentage3Value)
    {
        Percentage1Enabled = percentage1Enabled;
        // Each value is a plain int with no range check, and it is kept even when its slot's
        // enabled flag is false, so a disabled slot still carries its number.
        Percentage1Value = percentage1Value;
        Percentage2Enabled = percentage2Enabled;
        Percentage2Value = percentage2Value;
        Percentage3Enabled = percentage3Enabled;
        Percentage3Value = percentage3Value;
    }

    public bool Percentage1Enabled { get; }
    public int Percentage1Value { get; }
    public bool Percentage2Enabled { get; }
    public int Percentage2Value { get; }
    public bool Percentage3Enabled { get; }
    public int Percentage3Value { get; }
}
