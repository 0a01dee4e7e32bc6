/*
 * File access abstraction. It combines paths, resolves platform-specific locations, opens file
 * streams with an optional StreamMode, and creates directories, reporting success as a bool.
 */
using System.IO;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IStreamCreator
    {
        string CombinePath(string path1, string path2);
        string GetPlatformPath(PlatformPath platformPath);
        Stream CreateFileStream(string path);
        Stream CreateFileStream(string path, StreamMode mode);

        bool CreateDirectory(string path);
    }
}
