/*
 * Immutable DTO holding its own id and one tag id, both set once through the JSON constructor.
 */
using Weltetor.Wildcat.Shared.Dtos;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups
{
    [method: JsonConstructor]
    public class ProductGroupTag(Guid id, Guid tagId) : IDto
    {
        public Guid Id { get; }=id;

        public Guid TagId { get; } = tagId;
    }
}
