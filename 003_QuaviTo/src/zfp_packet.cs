using System;

public delegate void ChangeHandler(Object sender, ControlArrayHolder e);

/// <summary>
/// Overloaded Enabled: no argument reads the state, a bool sets it.
/// </summary>
public interface ISelectable
{
    bool Enabled();

    void Enabled(bool value);
}
