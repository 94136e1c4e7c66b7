/*
 * Wraps an enumerator so that it can be ended from outside. Stop drops the inner enumerator; after
 * that, MoveNext returns false, Reset does nothing and Current throws InvalidOperationException.
 */
using System;
using System.Collections;

public class StoppableCoroutine : IEnumerator
{
    protected IEnumerator generator;

    public StoppableCoroutine(IEnumerator generator)
    {
        this.generator = generator;
    }

    public void Stop()
    {
        this.generator = null;
    }

    public bool MoveNext()
    {
        if (generator == null) return false;

        return generator.MoveNext();
    }

    public void Reset()
    {
        if (generator != null)
        {
            generator.Reset();
        }
    }

    public object Current
    {
        get
        {
            if (generator != null)
            {
                return generator.Current;
            }
            throw new InvalidOperationException();
        }
    }
}
