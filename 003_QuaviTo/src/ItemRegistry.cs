using System.Collections.Generic;

/// <summary>
/// One group of commands read from the protocol manual; every new group joins Registry.
/// </summary>
internal sealed class ItemRegistry
{
    public static List<ItemRegistry> Registry = new List<ItemRegistry>();
    public List<ParameterEditor> Items = new List<ParameterEditor>();
    private string name;
    private string title;

    public ItemRegistry()
    {
        Registry.Add(this);
    }

    public string Name() { return name; }
    public void Name(string value) { name = value; }
    public string Title() { return title; }
    public void Title(string value) { title = value; }
}
