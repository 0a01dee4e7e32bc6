using System.IO;
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.Application.Common.Services
{
    /// <summary>
    /// Reads the statement files shipped inside this assembly.
    /// </summary>
    public class DisclaimerMessage : IDisclaimerMessage
    {
        public string ReadAllText(string filename)
        {
            using (var reader = new StreamReader(typeof(DisclaimerMessage).Assembly.GetManifestResourceStream(filename)))
                return reader.ReadToEnd();
        }
    }
}
