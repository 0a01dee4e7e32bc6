/*
 * Exposes a read-only integer Step for the types that implement it.
 */
namespace SylaTra.Application.Common.Interfaces
{
    public interface IStep
    {
        int Step { get; }
    }
}
