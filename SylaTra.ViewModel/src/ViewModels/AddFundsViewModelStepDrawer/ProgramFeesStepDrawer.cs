/*
 * Describes a message drawer shown as step 2 of adding funds: a fixed SVG icon, plus header and
 * description text fetched as localized strings keyed under AddFundsViewModel, and a dismiss
 * action exposed as a command.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Localization.Interfaces;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels.AddFundsViewModelStepDrawer
{
    public interface IMessageStep : IStep
    {
        string Icon { get; }
        string Header { get; }
        string Description { get; }
        Action DismissAction { get; }
        ICommand DismissCommand { get; }
    }

    public class ProgramFeesStepDrawer : IMessageStep
    {
        private static ITextProvider _textProvider;
        /// <summary>
        /// Resolved from Ioc on first use and then shared by every instance.
        /// </summary>
        public static ITextProvider TextProvider => _textProvider ?? (_textProvider = Ioc.Resolve<ITextProvider>());

        public string Icon
        {
            get
            {
                return "resource://SylaTra.Application.Views.Svgs.usd-badge.svg";
            }
        }

        public string Header
        {
            get
            {
                return TextProvider.GetText<AddFundsViewModel>("Vn6NEji0vP");
            }
        }

        public string Description
        {
            get
            {
                return TextProvider.GetText<AddFundsViewModel>("cDLoJs03Cw");
            }
        }

        public Action DismissAction { get; set; }
        /// <summary>
        /// Set DismissAction before reading this, since each read wraps the current action in a new
        /// Command.
        /// </summary>
        public ICommand DismissCommand => new Command(DismissAction);

        public int Step => 2;
    }
}
