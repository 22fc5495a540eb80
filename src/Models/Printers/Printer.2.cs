using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Models.Outlets.Printers;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Printers;

/// <summary>
/// Stored in the Printer collection at model version 1.1. LastOnline is the only settable property,
/// so status updates can change it without rebuilding the whole printer.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, Version = "1.1", CollectionName = "Printer")]
public class Printer : IArchiveModel
{
    /// <summary>
    /// Printer identifier.
    /// </summary>    
    public Guid Id { get; }
    /// <summary>
    /// Date and time model was created.
    /// </summary>    
    public DateTime Created { get; }
    /// <summary>
    /// Date and time model was last modified.
    /// </summary>    
    public DateTime Modified { get; }
    /// <summary>
    /// Outlet identifier the printer belongs to.
    /// </summary>    
    public Guid OutletId { get; }
    /// <summary>
    /// Printer name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Printer template identifier.
    /// </summary>  
    public Guid? TemplateId { get; }
    /// <summary>
    /// Printer connection type.
    /// </summary>    
    public ConnectionTypes ConnectionType { get; }
    /// <summary>
    /// Printer serial port.
    /// </summary>
    public SerialPort SerialPort { get; }
    /// <summary>
    /// Printer host address.
    /// </summary>
    public HostAddress HostAddress { get; }
    /// <summary>
    /// Printer MAC address.
    /// </summary>
    public string MacAddress { get; }
    /// <summary>
    /// Printer serial number.
    /// </summary>  
    public string SerialNumber { get; }
    /// <summary>
    /// Printer payment terminal identifier.
    /// </summary>    
    public Guid? PaymentTerminalId { get; }
    /// <summary>
    /// Printer model.
    /// </summary>    
    public PrinterModels Model { get; }
    /// <summary>
    /// Printer mode.
    /// </summary>
    public PrinterModes Mode { get; }
    /// <summary>
    /// Date and time printer was last online.
    /// </summary>    
    public DateTime? LastOnline { get; set; }
    /// <summary>
    /// Printer timeout to decide when printer is offline.
    /// </summary> 
    public TimeSpan Timeout { get; }
    /// <summary>
    /// Printer max attempts to connect before set to offline.
    /// </summary>  
    public int MaxAttempts { get; }


    /// <summary>
    /// Every stored field must have a parameter of the same name for System.Text.Json to rebuild
    /// the printer. SerialPort and HostAddress are both kept whatever the connection type is.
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
        // LastOnline is taken as stored. Together with Timeout and MaxAttempts it feeds the online
        // and offline decision made elsewhere.
        LastOnline = lastOnline;
        Timeout = timeout;
        MaxAttempts = maxAttempts;
    }

    /// <summary>
    /// True only for the Server connection type. Every other connection type counts as not server
    /// printing.
    /// </summary>
    public bool IsServerPrint => ConnectionType == ConnectionTypes.Server;
}
