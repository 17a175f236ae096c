using System;

public delegate void ChangeHandler(Object sender, ControlArrayHolder e);

/// <summary>
/// Overloaded Highlighted: no argument reads the selection state, a bool sets it.
/// </summary>
public interface ISelectable
{
    bool Highlighted();

    void Highlighted(bool value);
}
