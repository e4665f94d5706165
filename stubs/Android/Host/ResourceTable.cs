// Part of the Android stand-in: the app's resources, as aapt and Xamarin would provide them. Ids come from the app's
// Resource class (found through [assembly: ResourceDesigner]), values from Resources/ in the output folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;
using NotFoundException = Android.Content.Res.Resources.NotFoundException;

namespace Android.Host
{
    internal static class ResourceTable
    {
        private static readonly Dictionary<string, string> KINDS = new Dictionary<string, string>
        {
            ["Animation"] = "anim", ["Color"] = "color", ["Dimension"] = "dimen", ["Drawable"] = "drawable", ["Id"] = "id",
            ["Layout"] = "layout", ["Menu"] = "menu", ["String"] = "string", ["Style"] = "style",
        };

        private static Dictionary<int, (string Kind, string Name)> _Names = new Dictionary<int, (string, string)>();
        private static Dictionary<(string Kind, string Name), int> _Ids = new Dictionary<(string, string), int>();
        private static Dictionary<(string Kind, string Name), string> _Values = new Dictionary<(string, string), string>();

        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static IEnumerable<Type> Designers(bool application) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetCustomAttributes<ResourceDesignerAttribute>().Where(d => d.IsApplication == application).Select(d => a.GetType(d.FullName)))
            .Where(t => t != null);

        public static Type AppDesigner => Designers(application: true).FirstOrDefault();

        public static void Load()
        {
            _Names = new Dictionary<int, (string, string)>();
            _Ids = new Dictionary<(string, string), int>();
            var designers = AppDesigner != null ? new[] { AppDesigner } : Designers(application: false);
            foreach (var kind in designers.SelectMany(d => d.GetNestedTypes()).Where(t => KINDS.ContainsKey(t.Name)))
            {
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    _Names[id] = (KINDS[kind.Name], field.Name);
                    _Ids[(KINDS[kind.Name], field.Name)] = id;
                }
            }
            _Values = new Dictionary<(string, string), string>();
            var folder = Path.Combine(Root, "values");
            // Only the unqualified values folder is read; Android also picks qualified folders
            // such as values-fr by the device configuration.
            foreach (var file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
            {
                foreach (var element in XDocument.Load(file).Root.Elements())
                {
                    var kind = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                    _Values[(kind, (string)element.Attribute("name"))] = kind == "string" ? Unescape(element.Value) : element.Value.Trim();
                }
            }
        }

        private static string Unescape(string value)
        {
            value = value.Trim();
            if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
            {
                value = value.Substring(1, value.Length - 2);
            }
            return value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\\\", "\\");
        }

        public static (string Kind, string Name) Name(int id) => _Names.TryGetValue(id, out var name) ? name : throw new NotFoundException($"Resource ID #0x{id:x}");

        public static string NameOrNull(int id) => _Names.TryGetValue(id, out var name) ? name.Name : null;

        public static int Id(string kind, string name) => _Ids.TryGetValue((kind, name), out var id) ? id : 0;

        public static string Value(string kind, int id)
        {
            var (actual, name) = Name(id);
            return actual == kind ? Value(kind, name) : throw new NotFoundException($"Resource ID #0x{id:x} is a {actual}, not a {kind}");
        }

        public static string Value(string kind, string name)
        {
            if (!_Values.TryGetValue((kind, name), out var value))
            {
                throw new NotFoundException($"{kind} resource '{name}' not found");
            }
            return value.StartsWith("@" + kind + "/", StringComparison.Ordinal) ? Value(kind, value.Substring(kind.Length + 2)) : value;
        }

        public static string FilePath(string folder, string name, string extension) => Path.Combine(Root, folder, name + extension);

        public static bool HasFile(string folder, string name) => Directory.Exists(Path.Combine(Root, folder)) && Directory.EnumerateFiles(Path.Combine(Root, folder), name + ".*").Any();
    }
}
