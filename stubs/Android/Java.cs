// Stand-in for Xamarin.Android's Java binding base types (Java.Lang, Java.IO, Java.Interop).
using System;

namespace Java.Lang
{
    /// <summary>Base of bound objects; wraps C# values as Xamarin's implicit conversions do.</summary>
    public class Object
    {
        internal object Value;

        public Object()
        {
        }

        private Object(object value)
        {
            Value = value;
        }

        public override string ToString() => Value?.ToString() ?? base.ToString();

        public static implicit operator Object(int value) => new Object(value);
        public static implicit operator Object(bool value) => new Object(value);
        public static implicit operator Object(string value) => value == null ? null : new Object(value);
        public static implicit operator Object(Object[] value) => value == null ? null : new Object(value);
        public static explicit operator int(Object value) => (int)value.Value;
        public static explicit operator bool(Object value) => (bool)value.Value;
        public static explicit operator string(Object value) => (string)value?.Value;
    }

    public sealed class String : Object
    {
        public String(string value)
        {
            Value = value;
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        private readonly string _Path;

        public File(string path)
        {
            _Path = path;
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent._Path, child))
        {
        }

        public string AbsolutePath => System.IO.Path.GetFullPath(_Path);

        public bool Exists() => System.IO.File.Exists(_Path) || System.IO.Directory.Exists(_Path);

        /// <summary>
        /// Creates missing parent folders too and always returns true, unlike Java's mkdir, which
        /// makes only the last folder and returns false if it already exists or cannot be made.
        /// </summary>
        public bool Mkdir()
        {
            System.IO.Directory.CreateDirectory(_Path);
            return true;
        }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }
    }
}
