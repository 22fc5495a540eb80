/*
 * Immutable value pairing a general address with its address type and an id of its own, filled
 * once through the constructor that System.Text.Json is told to use when reading JSON.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

public class CompanyAddress
    : IDto
{
    [JsonConstructor]
    public CompanyAddress(
        Guid id,
        AddressTypes addressType,
        GeneralAddress address)
    {
        Id = id;
        AddressType = addressType;
        Address = address;
    }

    public Guid Id { get; }
    public AddressTypes AddressType { get; }
    public GeneralAddress Address { get; }
}
