/*
 * Immutable customer address entry holding an address type, the Address value, an optional title
 * and note, and creation and modification times.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Newtonsoft.Json;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Customers;

public class CustomerAddress : IDto
{
    /// <summary>
    /// This JsonConstructor attribute comes from Newtonsoft.Json, unlike most sibling models, so it
    /// directs Newtonsoft deserialization to this constructor.
    /// </summary>
    [JsonConstructor]
    public CustomerAddress(Guid id, DateTime created, DateTime modified, AddressTypes addressType, string? title, Address address, string? note)
    {
        Id = id;
        Created = created;
        Modified = modified;
        AddressType = addressType;
        Title = title;
        Address = address;
        Note = note;
    }

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public AddressTypes AddressType { get; }
    public string? Title { get; }
    public Address Address { get; }
    public string? Note { get; }
}
