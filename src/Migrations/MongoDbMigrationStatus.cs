/*
 * Lists three completion states for a migration; the default value is NotFinished.
 */
namespace Weltetor.Wildcat.MongoDb.Migrations;

public enum MongoDbMigrationStatus
{
    NotFinished,
    CriticalFinished,
    CompletelyFinished
}
