/*
 * Wraps an object as an ICustomTypeDescriptor. A hand-supplied property list replaces the object's
 * own properties. Attributes, class and component names, converter, events and defaults are still
 * looked up on the wrapped instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

internal sealed class CustomDescriptor : ICustomTypeDescriptor
{
    private object _instance;
    private List<PropertyDescriptor> _props = new List<PropertyDescriptor>();

    internal CustomDescriptor(object instance)
    {
        _instance = instance;
    }

    public object GetInstance()
    {
        return _instance;
    }

    public void SetInstance(object instance)
    {
        if (this._instance != instance)
        {
            this._instance = instance;
        }
    }

    public List<PropertyDescriptor> GetPropertyList()
    {
        return _props;
    }
    /// <summary>
    /// The list is kept by reference, so later changes to it show up in the next GetProperties
    /// call.
    /// </summary>
    public void SetPropertyList(List<PropertyDescriptor> value)
    {
        _props = value;
    }

    /// <summary>
    /// The attribute filter is ignored. The result is a read-only collection built from a copy of
    /// the current list.
    /// </summary>
    public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
        return GetProperties();
    }

    public PropertyDescriptorCollection GetProperties()
    {
        return new PropertyDescriptorCollection(_props.ToArray(), true);
    }

    /// <summary>
    /// The true argument bypasses any custom type descriptor on the instance, so these lookups use
    /// its plain type information.
    /// </summary>
    public AttributeCollection GetAttributes()
    {
        return TypeDescriptor.GetAttributes(_instance, true);
    }

    public string GetClassName()
    {
        return TypeDescriptor.GetClassName(_instance, true);
    }

    public string GetComponentName()
    {
        return TypeDescriptor.GetComponentName(_instance, true);
    }

    public TypeConverter GetConverter()
    {
        return TypeDescriptor.GetConverter(_instance, true);
    }

    public EventDescriptor GetDefaultEvent()
    {
        return TypeDescriptor.GetDefaultEvent(_instance, true);
    }

    public PropertyDescriptor GetDefaultProperty()
    {
        return TypeDescriptor.GetDefaultProperty(_instance, true);
    }

    public object GetEditor(Type editorBaseType)
    {
        // Unlike the other lookups, this one passes the descriptor itself rather than the wrapped
        // instance.
        return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    public EventDescriptorCollection GetEvents(Attribute[] attributes)
    {
        return TypeDescriptor.GetEvents(_instance, attributes, true);
    }

    public EventDescriptorCollection GetEvents()
    {
        return TypeDescriptor.GetEvents(_instance, true);
    }

    /// <summary>
    /// Every property descriptor is given the same owner, the wrapped instance.
    /// </summary>
    public object GetPropertyOwner(PropertyDescriptor pd)
    {
        return _instance;
    }
}
