/*
 * Keeps a lazily created ResourceManager for the assembly that defines Resources2, along with a
 * culture value that callers can read and set.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;


[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
internal sealed class Resources2
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal Resources2()
    {
    }

    /// <summary>
    ///   返回此类使用的缓存 ResourceManager 实例
    /// </summary>
    internal static ResourceManager GetResourceManager()
    {
        if (resourceMan == null)
        {
            // Created on the first call and then cached; the base name comes from StringTable, and
            // the assembly is the one that defines Resources2.
            resourceMan = new global::System.Resources.ResourceManager(StringTable.edr(-922843008), (typeof(Resources2)).Assembly);
        }
        return resourceMan;
    }


    /// <summary>
    ///   获取资源查找时使用的区域性
    /// </summary>
    internal static CultureInfo GetCulture()
    {
        // Null until SetCulture is called.
        return resourceCulture;
    }
    /// <summary>
    ///   设置资源查找时使用的区域性
    /// </summary>
    internal static void SetCulture(CultureInfo value)
    {
        resourceCulture = value;
    }
}
