/*
 * Decides per change type whether to sync, and builds an archive model.
 */
using Weltetor.Wildcat.Shared.Events.DatabaseEvents;

namespace Weltetor.Wildcat.MongoDb.Abstractions;

public interface IArchivable
{
    bool GetShouldBeSynced(ChangeType changeType);
    IArchiveModel CreateArchiveModel();
}
