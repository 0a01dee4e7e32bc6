/*
 * Exposes a single SendScrolling call for list view controllers to implement.
 */
namespace SylaTra.Application.Common.Interfaces
{
    public interface ICustomListViewController
    {
        void SendScrolling();
    }
}
