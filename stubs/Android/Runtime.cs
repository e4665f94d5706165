// Stand-in for Android.Runtime: the resource designer attribute and Xamarin's id copying into library Resource classes.
using System;
using System.Linq;
using System.Reflection;
using Android.Host;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        private static bool _Done;

        /// <summary>Copies the app's resource ids into each library Resource class, field by field name.</summary>
        public static void UpdateIdValues()
        {
            var app = ResourceTable.AppDesigner;
            if (_Done || app == null)
            {
                return;
            }
            _Done = true;
            foreach (var library in ResourceTable.Designers(application: false))
            {
                foreach (var kind in library.GetNestedTypes())
                {
                    var appKind = app.GetNestedType(kind.Name);
                    foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsLiteral && f.FieldType == typeof(int)))
                    {
                        var appField = appKind?.GetField(field.Name, BindingFlags.Public | BindingFlags.Static);
                        if (appField != null)
                        {
                            field.SetValue(null, appField.GetValue(null));
                        }
                    }
                }
            }
        }
    }
}
