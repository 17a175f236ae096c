using System;
using System.ComponentModel.Design;

/// <summary>
/// Edits a list of commands (GridStgs.CmdList) in the property grid.
/// </summary>
internal sealed class CommandListEditor : CollectionEditor
{
    public CommandListEditor(Type type) : base(type)
    {
    }

    protected override Type CreateCollectionItemType()
    {
        return typeof(ParameterEditor);
    }
}
