using System;

/// <summary>
/// A debug action listed by category and name; parameters holds the values of ExpectedParameters
/// when Execute runs.
/// </summary>
public abstract class Cheat
{
    public object[] parameters;

    public abstract string Category { get; }

    public abstract string DisplayName { get; }

    public virtual Type[] ExpectedParameters => new Type[0];

    public abstract void Execute();
}
