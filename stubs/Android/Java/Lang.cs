// Stands in for the Java.Lang bindings of Xamarin.Android (Mono.Android): Object, Boolean, ICharSequence,
// Runtime/Process, StringBuilder and JavaSystem. No Java VM: the objects are plain .NET objects.
using System;
using System.Collections.Generic;
using System.IO;

namespace Java.Lang
{
    /// <summary>Base of every Java peer; here a plain disposable object with a handle of its own.</summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Handle = IntPtr.Zero;
        }
    }

    public interface ICharSequence
    {
    }

    /// <summary>java.lang.String as the SDKs hand it back (a token, an error text).</summary>
    internal sealed class JavaString : Object, ICharSequence
    {
        readonly string _value;

        public JavaString(string value)
        {
            _value = value;
        }

        public override string ToString() => _value;
    }

    public sealed class Boolean : Object
    {
        readonly bool _value;

        public Boolean(bool value)
        {
            _value = value;
        }

        public bool BooleanValue() => _value;

        public override string ToString() => _value ? "true" : "false";
    }

    public sealed class StringBuilder : Object
    {
        readonly System.Text.StringBuilder _builder = new System.Text.StringBuilder();

        public StringBuilder Append(string str)
        {
            _builder.Append(str);
            return this;
        }

        public override string ToString() => _builder.ToString();
    }

    /// <summary>java.lang.System; the system properties of an Android device.</summary>
    public static class JavaSystem
    {
        static readonly Dictionary<string, string> Properties = new Dictionary<string, string>
        {
            ["line.separator"] = "\n",
        };

        public static string GetProperty(string key) => Properties.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>java.lang.Runtime. The headless device runs no programs: a started process prints nothing.</summary>
    public sealed class Runtime : Object
    {
        static readonly Runtime Current = new Runtime();

        public static Runtime GetRuntime() => Current;

        public Process Exec(string command) => new Process(new MemoryStream(Array.Empty<byte>()));
    }

    public sealed class Process : Object
    {
        internal Process(Stream inputStream)
        {
            InputStream = inputStream;
        }

        public Stream InputStream { get; }
    }
}
