using System.Threading.Tasks;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Service.Models;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The page shown once a balance transfer or refund was requested, with the district's
    /// message about it.
    /// </summary>
    public class TransferStudentBalanceCompleteViewModel : BaseFormsViewModel
    {
        public TransferStudentBalanceCompleteViewModel()
        {
            DistrictMessage = ParameterHelper.Instance.GetParameter<StudentBalanceTransferResponse>(nameof(StudentBalanceTransferResponse))?.DistrictMessage;
        }

        public string DistrictMessage { get; }

        /// <summary>
        /// A successful request replaces the request page with the complete page; any other result
        /// shows its text.
        /// </summary>
        public static async Task ShowResult(StudentBalanceTransferResponse response)
        {
            if (response.Result == Service.Enums.StudentBalanceTransferResult.success)
            {
                ParameterHelper.Instance.SetParameter(nameof(StudentBalanceTransferResponse), response);
                await Shell.Current.GoToAsync("../transactioncomplete");
            }
            else
            {
                Ioc.Resolve<IMessageDialog>().SendMessage(TextProvider.GetText<Service.Enums.StudentBalanceTransferResult>(response.Result.ToString()));
            }
        }
    }
}
