/*
 * Builds at run time a type whose properties forward each get and set to a wrapped object,
 * exposing a chosen subset of that object's public properties with some of their component-model
 * attributes. Build defines a fresh dynamic assembly per call, a private field of the object's
 * exact runtime type, a constructor that stores the object, and one forwarding property per
 * selected property. It then instantiates that type with the object. ProxyPair hands back both the
 * original and the generated instance, and the include or exclude name lists decide which
 * properties are copied.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;

/// <summary>
/// Holds the wrapped object and the generated forwarding instance; the constructor rejects null for
/// either.
/// </summary>
public sealed class ProxyPair
{
    private object _currentObject;
    private object _propertyBuilder;

    public ProxyPair(object currentObject, object propertyBuilder)
    {
        if (currentObject == null)
        {
            throw new ArgumentNullException("currentObject");
        }
        if (propertyBuilder == null)
        {
            throw new ArgumentNullException("propertyBuilder");
        }

        _currentObject = currentObject;
        _propertyBuilder = propertyBuilder;
    }
    public object GetComponent()
    {
        return _currentObject;
    }

    public object GetProxy()
    {
        return _propertyBuilder;
    }

    public bool IsComponent(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        // This is reference equality only, so an equal but distinct object is not treated as the
        // component.
        return obj == _currentObject;
    }
}

public static class ProxyFactory
{
    /// <summary>
    /// FamANDAssem (2) combined with Family (4) gives Public (6), so generated accessors are public
    /// and special-name.
    /// </summary>
    private const MethodAttributes MethodAttrs = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
    /// <summary>
    /// A null list tells Build to copy every public property.
    /// </summary>
    public static ProxyPair CreateProxy(object currentObject)
    {
        return Build(currentObject, null, false);
    }

    public static ProxyPair CreateProxyIncluding(object currentObject, string[] propertyNames)
    {
        // A null list becomes empty, which with include set copies no properties at all.
        if (propertyNames == null)
        {
            propertyNames = new string[0];
        }
        return Build(currentObject, propertyNames, true);
    }

    public static ProxyPair CreateProxyExcluding(object currentObject, string[] propertyNames)
    {
        // A null list becomes empty, which with include cleared copies every property, the same
        // result as CreateProxy.
        if (propertyNames == null)
        {
            propertyNames = new string[0];
        }
        return Build(currentObject, propertyNames, false);
    }

    private static ProxyPair Build(object currentObject, string[] propertyNames, bool include)
    {
        if (currentObject == null)
        {
            throw new ArgumentNullException("currentObject");
        }

        AssemblyName assemblyName = new AssemblyName("DynamicAssemblyBuilderName");
        // Every call defines a new dynamic assembly with the same names; it is collectible, so it
        // is freed once its proxy is no longer referenced.
        AssemblyBuilder assemblyBuilder = System.Threading.Thread.GetDomain().DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndCollect);
        ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("DynamicModuleBuilder");
        TypeBuilder typeBuilder = moduleBuilder.DefineType("DynamicTypeBuilder", TypeAttributes.Public);
        // The field is typed with the object's runtime type, not its declared type, so the
        // accessors can call that type's property methods on it directly.
        FieldBuilder fieldBuilder = typeBuilder.DefineField("_currentObject", currentObject.GetType(), FieldAttributes.Private);

        DefineConstructor(fieldBuilder, typeBuilder, currentObject);

        // GetProperties with no flags returns the public properties of the runtime type, inherited
        // ones included.
        PropertyInfo[] properties = currentObject.GetType().GetProperties();
        if (properties != null)
        {
            foreach (PropertyInfo property in properties)
            {
                // There are three cases. No list copies everything, include copies only listed
                // names, and exclude copies every name not listed. Under include, a name that is
                // not listed falls through uncopied.
                if (propertyNames == null)
                {
                    DefineProperty(property, typeBuilder, fieldBuilder);
                    continue;
                }

                if (include && IsPropertyMatch(propertyNames, property.Name))
                {
                    DefineProperty(property, typeBuilder, fieldBuilder);
                    continue;
                }

                if (!include)
                {
                    if (!IsPropertyMatch(propertyNames, property.Name))
                    {
                        DefineProperty(property, typeBuilder, fieldBuilder);
                        continue;
                    }
                }
            }
        }

        Type objectType = typeBuilder.CreateType();
        {
            // The single constructor argument is the wrapped object, which the emitted constructor
            // stores in the field before the pair is returned.
            object instance = Activator.CreateInstance(objectType, new object[] { currentObject });
            return new ProxyPair(currentObject, instance);
        }
    }

    private static void DefineConstructor(FieldBuilder fieldBuilder, TypeBuilder typeBuilder, object currentObject)
    {
        Type[] parameterTypes = { currentObject.GetType() };
        ConstructorBuilder constructorBuilder = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, parameterTypes);
        ILGenerator ilGenerator = constructorBuilder.GetILGenerator();
        ConstructorInfo objectConstructor = typeof(object).GetConstructor(Type.EmptyTypes);

        // The emitted IL calls the base object constructor on this, then stores argument 1 into
        // the field on this.
        ilGenerator.Emit(OpCodes.Ldarg_0);
        ilGenerator.Emit(OpCodes.Call, objectConstructor);
        ilGenerator.Emit(OpCodes.Ldarg_0);
        ilGenerator.Emit(OpCodes.Ldarg_1);
        ilGenerator.Emit(OpCodes.Stfld, fieldBuilder);
        ilGenerator.Emit(OpCodes.Ret);
    }

    private static void DefineProperty(PropertyInfo propertyInfo, TypeBuilder typeBuilder, FieldBuilder fieldBuilder)
    {
        // The proxy property keeps the source name, attributes and type. Accessors are added only
        // where the source has public ones.
        PropertyBuilder propertyBuilder = typeBuilder.DefineProperty(propertyInfo.Name, propertyInfo.Attributes, propertyInfo.PropertyType, null);
        DefineGetMethod(propertyInfo, propertyBuilder, typeBuilder, fieldBuilder);
        DefineSetMethod(propertyInfo, propertyBuilder, typeBuilder, fieldBuilder);
        DefineCustomAttributes(propertyInfo, propertyBuilder);
    }

    private static void DefineGetMethod(PropertyInfo propertyInfo, PropertyBuilder propertyBuilder, TypeBuilder typeBuilder, FieldBuilder fieldBuilder)
    {
        // GetGetMethod returns only a public getter, so a property with a non-public getter gets
        // no proxy getter. The same holds for setters below, which makes a property with a private
        // setter read-only on the proxy.
        if (propertyInfo.GetGetMethod() == null)
        {
            return;
        }
        MethodBuilder getMethodBuilder = typeBuilder.DefineMethod("get_" + propertyInfo.Name, MethodAttrs, propertyInfo.PropertyType, Type.EmptyTypes);
        ILGenerator ilGenerator = getMethodBuilder.GetILGenerator();

        // Loads the wrapped object from the field and calls the source getter virtually. Its
        // result stays on the stack as the return value.
        ilGenerator.Emit(OpCodes.Ldarg_0);
        ilGenerator.Emit(OpCodes.Ldfld, fieldBuilder);
        ilGenerator.Emit(OpCodes.Callvirt, propertyInfo.GetGetMethod());
        ilGenerator.Emit(OpCodes.Ret);
        propertyBuilder.SetGetMethod(getMethodBuilder);
    }

    private static void DefineSetMethod(PropertyInfo propertyInfo, PropertyBuilder propertyBuilder, TypeBuilder typeBuilder, FieldBuilder fieldBuilder)
    {
        if (propertyInfo.GetSetMethod() == null)
        {
            return;
        }
        MethodBuilder setMethodBuilder = typeBuilder.DefineMethod("set_" + propertyInfo.Name, MethodAttrs, null, new[] { propertyInfo.PropertyType });
        ILGenerator ilGenerator = setMethodBuilder.GetILGenerator();

        // Loads the wrapped object, then the incoming value, and calls the source setter; nothing
        // is returned.
        ilGenerator.Emit(OpCodes.Ldarg_0);
        ilGenerator.Emit(OpCodes.Ldfld, fieldBuilder);
        ilGenerator.Emit(OpCodes.Ldarg_1);
        ilGenerator.Emit(OpCodes.Callvirt, propertyInfo.GetSetMethod());
        ilGenerator.Emit(OpCodes.Ret);
        propertyBuilder.SetSetMethod(setMethodBuilder);
    }

    private static void DefineCustomAttributes(PropertyInfo propertyInfo, PropertyBuilder propertyBuilder)
    {
        // Inherited attributes are included because of the true argument.
        Array attributes = propertyInfo.GetCustomAttributes(true);
        ConstructorInfo constructor = null;
        object[] obj = null;
        if (attributes != null)
        {
            // Only these seven attribute kinds are rebuilt, each from its public values, and any
            // other attribute is not carried over. Editor and type-converter attributes are copied
            // as type-name strings, and subclasses of these kinds are rebuilt as the base
            // attribute type.
            foreach (Attribute attribute in attributes)
            {
                constructor = null;
                obj = null;
                if (attribute is BrowsableAttribute)
                {
                    BrowsableAttribute x = attribute as BrowsableAttribute;
                    constructor = typeof(BrowsableAttribute).GetConstructor(new Type[] { typeof(bool) });
                    obj = new object[] { x.Browsable };
                }
                if (attribute is DescriptionAttribute)
                {
                    DescriptionAttribute x = attribute as DescriptionAttribute;
                    constructor = typeof(DescriptionAttribute).GetConstructor(new Type[] { typeof(string) });
                    obj = new object[] { x.Description };
                }
                if (attribute is CategoryAttribute)
                {
                    CategoryAttribute x = attribute as CategoryAttribute;
                    constructor = typeof(CategoryAttribute).GetConstructor(new Type[] { typeof(string) });
                    obj = new object[] { x.Category };
                }
                if (attribute is DisplayNameAttribute)
                {
                    DisplayNameAttribute x = attribute as DisplayNameAttribute;
                    constructor = typeof(DisplayNameAttribute).GetConstructor(new Type[] { typeof(string) });
                    obj = new object[] { x.DisplayName };
                }
                if (attribute is ReadOnlyAttribute)
                {
                    ReadOnlyAttribute x = attribute as ReadOnlyAttribute;
                    constructor = typeof(ReadOnlyAttribute).GetConstructor(new Type[] { typeof(bool) });
                    obj = new object[] { x.IsReadOnly };
                }
                if (attribute is EditorAttribute)
                {
                    EditorAttribute x = attribute as EditorAttribute;
                    constructor = typeof(EditorAttribute).GetConstructor(new Type[] { typeof(string), typeof(string) });
                    obj = new object[] { x.EditorTypeName, x.EditorBaseTypeName };
                }
                if (attribute is TypeConverterAttribute)
                {
                    TypeConverterAttribute x = attribute as TypeConverterAttribute;
                    constructor = typeof(TypeConverterAttribute).GetConstructor(new Type[] { typeof(string) });
                    obj = new object[] { x.ConverterTypeName };
                }

                // constructor and obj are reset for each attribute, so an attribute of none of the
                // seven kinds adds nothing.
                if (constructor != null && obj != null)
                {
                    propertyBuilder.SetCustomAttribute(new CustomAttributeBuilder(constructor, obj));
                }
            }
        }

        // A property typed object also gets a TypeConverter naming StringConverter, added after
        // any copied attributes.
        if (propertyInfo.PropertyType.Equals(typeof(object)))
        {
            TypeConverterAttribute objectTypeProp = new TypeConverterAttribute();
            constructor = typeof(TypeConverterAttribute).GetConstructor(new Type[] { typeof(Type) });
            obj = new object[] { typeof(System.ComponentModel.StringConverter) };
            propertyBuilder.SetCustomAttribute(new CustomAttributeBuilder(constructor, obj));
        }
    }

    /// <summary>
    /// Names match by exact, case-sensitive comparison, and an empty list matches nothing.
    /// </summary>
    private static bool IsPropertyMatch(string[] propertyNames, string currentPropertyName)
    {
        foreach (string propertyName in propertyNames)
        {
            if (propertyName == currentPropertyName)
            {
                return true;
            }
        }
        return false;
    }
}
