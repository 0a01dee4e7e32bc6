namespace SylaTra.ViewModel.ViewModels;

using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Application.Common;
using Application.Common.Logging;
using Application.Common.Messages;
using Application.Common.Models;
using Application.Common.ViewModels;
using TinyMessenger;
using Xamarin.Forms;

public class MessageDetailViewModel : ParameterViewModel<MessageDetailViewModelParameters>
{
    public Message Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public MessageDetailViewModel()
    {
        Log.Debug("[MessageDetailViewModel] Constructor.");
    }

    public bool HasDistrict
    {
        get => _hasDistrict; set
        {
            _hasDistrict = value;
            RaisePropertyChanged(()=>HasDistrict);
        }
    }

    public string MessageFromText
    {
        get
        {
            return _messageFromText;
        }

        set => SetProperty(ref _messageFromText, value);
    }
    
    public override ICommand BackCommand => _backCommand ?? (_backCommand = new AsyncCommand(async () =>
    {
        Log.Debug("[MessageDetailViewModel] BackCommand.");

        Ioc.Resolve<ITinyMessengerHub>().Publish(new AlertCountMessage(this)
        {
            BadgeCount =
                SystemConfiguration.UnreadMessagesCount
        });

        await Shell.Current.GoToAsync("..");

        Log.Debug("[MessageDetailViewModel] BackCommand Completed.");
    }));

    public ICommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new AsyncCommand(async () =>
    {
        Log.Debug("[MessageDetailViewModel] DeleteCommand.");

        SystemConfiguration.DismissedMessages[_message.MessageKey] = true;
            
        var cachedMessage = SystemConfiguration.CachedMessages?.Find(m => m.MessageKey == _message.MessageKey);

        if (cachedMessage != null)
            cachedMessage.HasDismissed = true;

        Ioc.Resolve<ITinyMessengerHub>().Publish(new AlertCountMessage(this)
        {
            BadgeCount =
                SystemConfiguration.UnreadMessagesCount
        });

        await PopViewModel(cachedMessage);

        Log.Debug("[MessageDetailViewModel] DeleteCommand Completed.");


    }, () => Message?.IsDismissable ?? false));

    private bool _hasDistrict;
    private Message _message;
    private int _messageCount;
    private string _messageFromText;
    private ICommand _backCommand;
    private ICommand _deleteCommand;

    public int MessageCount
    {
        get
        {
            return _messageCount;
        }

        set => SetProperty(ref _messageCount, value);
    }

    protected override async Task OnParameterChange(MessageDetailViewModelParameters parameter)
    {
        if (parameter?.Message == null)
        {
            await PopViewModel(null);
            return;
        }

        Message = parameter.Message;
        ((AsyncCommand)DeleteCommand).ChangeCanExecute();

        MessageFromText = _message.MessageType == SylaTra.Application.Common.Enums.MessageType.SchoolAnnouncement
                ? TextProvider.GetText<MessageDetailViewModel>("SchoolLabel") + _message.SchoolName
                : TextProvider.GetText<MessageDetailViewModel>("DistrictLabel") + _message.DistrictName;            

        HasDistrict = !string.IsNullOrEmpty(_message.ClientKey);

        // Saving the message as read for instances where the Get Message call fails
        SystemConfiguration.ReadMessages[_message.MessageKey] = true;

        var cachedMessage = SystemConfiguration.CachedMessages?.Find(m => m.MessageKey == _message.MessageKey);

        if (cachedMessage != null)
            cachedMessage.HasRead = true;

        MessageCount = SystemConfiguration.UnreadMessagesCount;
    }
}

public class MessageDetailViewModelParameters
{
    public MessageDetailViewModelParameters(Message message, int count)
    {
        Message = message;
        Count = count;
    }

    public Message Message { get; set; }
    public int Count { get; }
}
