// Stands in for the Java.IO bindings of Xamarin.Android (Mono.Android): Reader, InputStreamReader, BufferedReader,
// over System.IO readers.
using System.IO;

namespace Java.IO
{
    public abstract class Reader : Java.Lang.Object
    {
        internal abstract TextReader TextReader { get; }

        public virtual void Close() => TextReader.Dispose();
    }

    public class InputStreamReader : Reader
    {
        readonly StreamReader _reader;

        public InputStreamReader(Stream @in)
        {
            _reader = new StreamReader(@in);
        }

        internal override TextReader TextReader => _reader;
    }

    public class BufferedReader : Reader
    {
        readonly Reader _in;

        public BufferedReader(Reader @in)
        {
            _in = @in;
        }

        internal override TextReader TextReader => _in.TextReader;

        /// <summary>The next line without its terminator, or null at the end of the stream.</summary>
        public virtual string ReadLine() => TextReader.ReadLine();
    }
}
