using System.Collections;

/// <summary>
/// Thin handle over a TaskManager.TaskState; the state's finish is re-raised as Finished with the
/// manual flag passed through unchanged.
/// </summary>
public class Task
{
    private TaskManager.TaskState task;

    public bool Running
    {
        get
        {
            return task.Running;
        }
    }

    public bool Paused
    {
        get
        {
            return task.Paused;
        }
    }

    public delegate void FinishedHandler(bool manual);
    public event FinishedHandler Finished;

    /// <summary>
    /// Creates the task and starts it only when autoStart is true
    /// </summary>
    /// <param name="c">the enumerator</param>
    /// <param name="autoStart">whether to start the task right away</param>
    public Task(IEnumerator c, bool autoStart)
    {
        Init(c, autoStart);
    }

    public Task(IEnumerator c)
    {
        Init(c, true);
    }


    private void Init(IEnumerator c, bool autoStart)
    {
        task = TaskManager.CreateTask(c);
        // The handler is attached before autoStart runs Start, so Finished is wired for the whole
        // run.
        task.Finished += TaskFinished;
        if (autoStart)
            Start();
    }

    /// <summary>
    /// Begins execution of the coroutine
    /// </summary>
    public void Start()
    {
        task.Start();
    }

    /// <summary>
    /// Discontinues execution of the coroutine at its next yield.
    /// </summary>
    public void Stop()
    {
        task.Stop();
    }

    public void Pause()
    {
        task.Pause();
    }

    public void Unpause()
    {
        task.Unpause();
    }

    void TaskFinished(bool manual)
    {
        // Copied to a local so an unsubscribe between the null check and the call cannot cause a
        // null invoke.
        FinishedHandler handler = Finished;
        if (handler != null)
            handler(manual);
    }
}
