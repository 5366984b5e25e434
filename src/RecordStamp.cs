/*
 * Carries an identifier, version and timestamp as public long fields.
 */
using System;

sealed class RecordStamp
{
    public long Identifier;
    public long Version;
    public long Timestamp;

    public RecordStamp()
    {
    }
}
