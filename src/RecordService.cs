/*
 * Keeps one shared RecordServiceImpl in a static field. Its virtual methods report that recording
 * is unavailable and do nothing, so a subclass must override them to record.
 */
using System.Collections.Generic;


public sealed class RecordService
{
    public static readonly RecordServiceImpl impl = new RecordServiceImpl();
}



public class RecordServiceImpl
{
    public virtual bool CanRecord() { return false; }

    public virtual bool IsRecordStarted() { return false; }

    public virtual bool HasRecord() { return false; }

    public virtual void Init() { }

    public virtual void Start() { }

    public virtual void Stop(Dictionary<string, object> meta) { }

    public virtual void Pause() { }

    public virtual void Resume() { }
}
