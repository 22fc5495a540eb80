/*
 * Carries a printer record for an outlet: connection type with serial port, host address and MAC
 * details, serial number, optional template and payment terminal ids, model, mode, last-online
 * time, timeout and attempt limit. It derives IsServerPrint from the connection type.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Models.Outlets.Printers;
using Weltetor.Wildcat.Shared.ValueObjects;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Printers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Printer", Version = "1.1")]
public partial class Printer : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Every value comes in through this constructor unchecked, so timeout and maxAttempts keep
    /// whatever the document holds, including zero or negative.
    /// </summary>
    [JsonConstructor]
    public Printer(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid outletId,
        string name,
        Guid? templateId,
        ConnectionTypes connectionType,
        SerialPort serialPort,
        HostAddress hostAddress,
        string macAddress,
        string serialNumber,
        Guid? paymentTerminalId,
        PrinterModels model,
        PrinterModes mode,
        DateTime? lastOnline,
        TimeSpan timeout,
        int maxAttempts)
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

    /// <summary>
    /// True only when ConnectionType is ConnectionTypes.Wildcat; computed on each read, so it
    /// always follows ConnectionType.
    /// </summary>
    public bool IsServerPrint
    {
        get
        {
            return this.ConnectionType == ConnectionTypes.Wildcat;
        }
    }
}
