/*
 * Base for all effects; Initialize and Dispose do nothing by default.
 */
using System;

public abstract class Effect : IDisposable
{
    public virtual void Initialize() { }

    public virtual void Dispose() { }
}
