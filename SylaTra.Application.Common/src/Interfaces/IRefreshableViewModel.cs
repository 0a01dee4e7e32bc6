/*
 * View models that reload on demand, with or without a loading indicator, exposing an IsRefreshing
 * flag and a bindable RefreshCommand.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IRefreshableViewModel
    {
        Task Refresh();
        Task Refresh(bool showLoadingIndicator);
        bool IsRefreshing { get; set; }
        ICommand RefreshCommand { get; }
    }
}
