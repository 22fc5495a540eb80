/*
 * A printer record stored in a MongoDB collection. The attribute names the collection and sets
 * version 1.0, and JSON deserialization goes through the single constructor, which sets each
 * property to its argument.
 */
using Weltetor.Wildcat.Domain.Abstractions.Consts;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.Models.Outlets.Printers;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Printers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = MongoDbCollectionNames.Printer, Version = "1.0")]
public partial class Printer : IArchiveModel
{
    /// <summary>
    /// System.Text.Json calls this constructor and binds parameters to properties by name, so a
    /// parameter renamed without its property breaks deserialization. Nothing is validated: a null
    /// serialPort, hostAddress or string argument is stored as it is.
    /// </summary>
    [JsonConstructor]
public Printer(Guid id, DateTime created, DateTime modified, Guid outletId, string name, Guid? templateId, ConnectionTypes connectionType, SerialPort serialPort, HostAddress hostAddress, string macAddress, string serialNumber, Guid? paymentTerminalId, PrinterModels model, PrinterModes mode, DateTime? lastOnline, TimeSpan timeout, int maxAttempts)
    {
        Id = id;
        Created = created;
        Modified = modified;
        OutletId = outletId;
        Name = name;
        TemplateId = templateId;
        ConnectionType = connectionType;
        SerialPort = serialPort;
        HostAddress = hostAddress;
        MacAddress = macAddress;
        SerialNumber = serialNumber;
        PaymentTerminalId = paymentTerminalId;
        Model = model;
        Mode = mode;
        LastOnline = lastOnline;
        Timeout = timeout;
        MaxAttempts = maxAttempts;
    }
}
