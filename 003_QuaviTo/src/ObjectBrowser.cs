using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Property grid that shows only the browsable property names and leaves out the hidden names and
/// the properties carrying a hidden attribute.
/// </summary>
internal sealed class ObjectBrowser : PropertyGrid
{
    private string[] browsable;
    private string[] hidden;
    private AttributeCollection hiddenAttributes;

    public void SetBrowsable(string[] names)
    {
        browsable = names;
    }

    public void SetHidden(AttributeCollection attributes)
    {
        hiddenAttributes = attributes;
    }

    public void SetHidden(string[] names)
    {
        hidden = names;
    }

    public new object[] SelectedObjects
    {
        get { return base.SelectedObjects; }
        set { base.SelectedObjects = value.Select(Describe).ToArray(); }
    }

    private object Describe(object o)
    {
        var descriptor = new CustomDescriptor(o);
        descriptor.SetPropertyList(TypeDescriptor.GetProperties(o).Cast<PropertyDescriptor>()
            .Where(p => (browsable == null || browsable.Contains(p.Name))
                     && (hidden == null || !hidden.Contains(p.Name))
                     && (hiddenAttributes == null || !hiddenAttributes.Cast<Attribute>().Any(a => p.Attributes.Contains(a))))
            .ToList());
        return descriptor;
    }
}
