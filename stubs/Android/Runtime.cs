// Stand-in for Mono.Android's Android.Runtime: the attribute a Resource.designer.cs puts on the
// app's assembly to name its Resource class, and ResourceIdManager, which the designer's static
// constructor calls. Also the private helper AppPackage: what the phone knows about the installed
// app (its assembly, AndroidManifest.xml and the files under Resources/), found from that attribute.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Runtime
{
    /// <summary>Names the Resource class a Resource.designer.cs generated (IsApplication on an app's).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    /// <summary>Called from the Resource class's static constructor; there are no library ids to merge here.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    /// <summary>
    /// The installed app: the assembly whose Resource.designer.cs is marked IsApplication, its
    /// manifest (embedded as "AndroidManifest.xml") and its resource files (embedded as
    /// "res/&lt;folder&gt;/&lt;file&gt;", as in an APK).
    /// </summary>
    internal static class AppPackage
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly object Gate = new object();
        private static Assembly _assembly;
        private static Type _resourceClass;
        private static XDocument _manifest;

        /// <summary>The app's assembly, or null while none is loaded.</summary>
        internal static Assembly Assembly
        {
            get
            {
                lock (Gate)
                {
                    if (_assembly != null)
                        return _assembly;
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly.IsDynamic)
                            continue;
                        ResourceDesignerAttribute designer;
                        try
                        {
                            designer = assembly.GetCustomAttributes<ResourceDesignerAttribute>().FirstOrDefault(a => a.IsApplication);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        if (designer == null)
                            continue;
                        _assembly = assembly;
                        _resourceClass = assembly.GetType(designer.FullName);
                        using (var stream = assembly.GetManifestResourceStream("AndroidManifest.xml"))
                            _manifest = stream != null ? XDocument.Load(stream) : null;
                        break;
                    }
                    return _assembly;
                }
            }
        }

        internal static string PackageName
        {
            get
            {
                var assembly = Assembly;
                var package = _manifest?.Root?.Attribute("package")?.Value;
                if (!string.IsNullOrEmpty(package))
                    return package;
                return assembly?.GetName().Name.ToLowerInvariant() ?? "app";
            }
        }

        internal static string Label
        {
            get
            {
                _ = Assembly;
                return _manifest?.Root?.Element("application")?.Attribute(AndroidNs + "label")?.Value;
            }
        }

        internal static bool Debuggable
        {
            get
            {
                var debuggable = Assembly?.GetCustomAttribute<DebuggableAttribute>();
                return debuggable != null && debuggable.IsJITOptimizerDisabled;
            }
        }

        /// <summary>The id of resource type/name (e.g. "id", "SplashScreenVideo"), or null.</summary>
        internal static int? GetId(string type, string name)
        {
            var nested = NestedClass(type);
            var field = nested?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (field == null || field.FieldType != typeof(int))
                return null;
            return (int)field.GetValue(null);
        }

        /// <summary>The type ("layout", "drawable"…) and name of a resource id, or null when unknown.</summary>
        internal static (string Type, string Name)? Find(int id)
        {
            _ = Assembly;
            if (_resourceClass == null)
                return null;
            foreach (var nested in _resourceClass.GetNestedTypes())
            {
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType == typeof(int) && (int)field.GetValue(null) == id)
                        return (TypeName(nested.Name), field.Name);
                }
            }
            return null;
        }

        /// <summary>Opens the file of a resource id (e.g. res/layout/SplashScreen.xml); throws NotFound when missing.</summary>
        internal static Stream Open(int id, out string type, out string name, out string fileName)
        {
            var found = Find(id) ?? throw new Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x}");
            type = found.Type;
            name = found.Name;
            foreach (var resource in Assembly.GetManifestResourceNames())
            {
                var parts = resource.Split('/');
                if (parts.Length != 3 || parts[0] != "res")
                    continue;
                var folder = parts[1];
                if (folder != type && !folder.StartsWith(type + "-", StringComparison.Ordinal))
                    continue;
                if (string.Equals(Path.GetFileNameWithoutExtension(parts[2]), name, StringComparison.OrdinalIgnoreCase))
                {
                    fileName = resource;
                    return Assembly.GetManifestResourceStream(resource);
                }
            }
            throw new Content.Res.Resources.NotFoundException($"File for resource ID #0x{id:x} ({type}/{name}) not found");
        }

        /// <summary>The app's types with the given base type (activities, receivers).</summary>
        internal static IEnumerable<Type> TypesDerivedFrom(Type baseType)
        {
            var assembly = Assembly;
            if (assembly == null)
                return Enumerable.Empty<Type>();
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract);
        }

        private static Type NestedClass(string type)
        {
            _ = Assembly;
            if (_resourceClass == null)
                return null;
            return _resourceClass.GetNestedTypes().FirstOrDefault(t => TypeName(t.Name) == type);
        }

        /// <summary>The Android resource type of a nested class name: Layout → layout, Attribute → attr.</summary>
        private static string TypeName(string nestedClassName)
        {
            return nestedClassName == "Attribute" ? "attr" : nestedClassName.ToLowerInvariant();
        }
    }
}
