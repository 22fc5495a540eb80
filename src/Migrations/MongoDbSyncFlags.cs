/*
 * Bit flags for a sync run; Forced and Rebuilding can combine, and None sets neither.
 */
namespace Weltetor.Wildcat.MongoDb.Migrations;

[Flags]
public enum MongoDbSyncFlags
{
    None = 0,
    
    Forced = 1,
    
    Rebuilding = 2
}
