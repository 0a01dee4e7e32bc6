using System;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.ViewModels;
using TinyMessenger;

namespace SylaTra.ViewModel.ViewModels;

public class MainTabbedViewModel : BaseFormsViewModel
{
    private int _alertBadge;

    private ITinyMessengerHub _messenger;
    private readonly TinyMessageSubscriptionToken _alertToken;
    private readonly TinyMessageSubscriptionToken _invoiceToken;

    public MainTabbedViewModel()
    {
        Ioc.TryResolve<ITinyMessengerHub>(out _messenger);

        _alertToken = _messenger.Subscribe<AlertCountMessage>(message => { AlertBadge = message.BadgeCount; });
    }

    #region Properties

    public int AlertBadge
    {
        get => _alertBadge;
        set
        {
            _alertBadge = value;
            RaisePropertyChanged(nameof(AlertBadge));
        }
    }


    #endregion
}
