/*
 * Marks Printer for MongoDb storage in the Printer collection at model version 1.1. It supplies
 * the JSON constructor that stores all seventeen arguments unchanged, and it derives IsServerPrint
 * from the stored connection type.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.Models.Outlets.Printers;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Printers
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "Printer",
        version: "1.1")]
    public partial class Printer : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// Parameters bind by name, ignoring case, to the properties they fill. Timeout and
        /// maxAttempts are stored without range checks, so zero or negative values pass through as
        /// given.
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
        /// determines if this printer will have real prints sent over to it (Proxy Print)
        /// or just refer to it for prints
        /// </summary>
        public bool IsServerPrint
        {
            get
            {
                // This is computed on every read, so it always follows ConnectionType: WifiCloud
                // gives true and every other connection type gives false. By default
                // System.Text.Json writes it out, but with no setter and no constructor parameter
                // it is not read back.
                return ConnectionType == ConnectionTypes.WifiCloud;
            }
        }
    }
}
