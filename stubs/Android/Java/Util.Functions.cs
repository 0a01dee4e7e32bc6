// Stands in for the Java.Util.Functions binding of Xamarin.Android (java.util.function.Consumer) and for the
// Java.Interop namespace that ChatConsumer imports (nothing of it is called).
namespace Java.Util.Functions
{
    public interface IConsumer
    {
        void Accept(Java.Lang.Object t);
    }
}

namespace Java.Interop
{
    /// <summary>Java.Interop holds the JNI machinery of the real bindings; the headless device has no JNI.</summary>
    public static class JavaObjectExtensions
    {
    }
}
