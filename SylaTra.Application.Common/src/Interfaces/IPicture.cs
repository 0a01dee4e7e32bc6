/*
 * Handles pictures on disk by file name. It resolves paths, with a separate lookup for student
 * pictures, saves and loads raw image bytes, removes files, and checks permissions asynchronously.
 */
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IPicture
    {
        string GetStudentPicturePath(string filename);
        string GetPicturePath(string filename);
        Task SavePictureToDisk(string filename, byte[] imageData);
        byte[] LoadPictureFromDisk(string filename);
        Task<bool> CheckPermissions();
        Task<bool> RemovePictureFromDisk(string filename);
    }
}
