/*
 * Immutable DTO pairing its own id with a tax id and an OrderFormats value, all set once by the
 * JSON constructor.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups
{
    [method: JsonConstructor]
    public class ProductGroupTax(Guid id, Guid taxId, OrderFormats orderFormats) : IDto
    {
        public Guid Id { get; } = id;

        public Guid TaxId { get; } = taxId;

        public OrderFormats OrderFormats { get; } = orderFormats;

    }
}
