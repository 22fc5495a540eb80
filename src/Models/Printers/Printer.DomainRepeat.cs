/*
 * Defines the MongoDB model for a printer, stored in the Printer collection at version 1.0.
 * System.Text.Json builds it through the constructor, which copies connection, identity, model and
 * retry values onto properties without validating them.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.Models.Outlets.Printers;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
namespace Weltetor.Wildcat.MongoDb.Models.Printers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Printer", Version = "1.0")]
public partial class Printer : IArchiveModel
{
    [JsonConstructor]
    public Printer(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid outletId,
        string name,
        Guid? templateId,
        ConnectionTypes connectionType,
        SerialPort? serialPort,
        HostAddress? hostAddress,
        string macAddress,
        string serialNumber,
        Guid? paymentTerminalId,
        PrinterModels model,
        PrinterModes mode,
        DateTime? lastOnline,
        TimeSpan timeout,
        int maxAttempts)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.OutletId = outletId;
        this.Name = name;
        this.TemplateId = templateId;
        this.ConnectionType = connectionType;
        // SerialPort and HostAddress are both nullable. Nothing here checks them against
        // ConnectionType, so either, both or neither may be present whatever the connection type
        // is.
        this.SerialPort = serialPort;
        this.HostAddress = hostAddress;
        this.MacAddress = macAddress;
        this.SerialNumber = serialNumber;
        this.PaymentTerminalId = paymentTerminalId;
        this.Model = model;
        this.Mode = mode;
        this.LastOnline = lastOnline;
        // Timeout and MaxAttempts are stored without range checks. A zero or negative TimeSpan, or
        // a MaxAttempts of 0, is kept exactly as supplied.
        this.Timeout = timeout;
        this.MaxAttempts = maxAttempts;
    }
}
