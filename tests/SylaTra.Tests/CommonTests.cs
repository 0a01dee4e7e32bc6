/*
 * Checks small shared pieces on their own: page-to-view-model resolution after StartTests.Launch,
 * TinyMessenger delivery and unsubscription, form dirty tracking, GetViewModel waiting on an
 * asynchronous refresh, and TextProvider's output. Only the first test needs the container that
 * the launch fills; the others build their own objects.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Application.Views;
using SylaTra.Localization;
using SylaTra.ViewModel.ViewModels;
using System.Threading.Tasks;
using TinyMessenger;
using Xunit;

namespace SylaTra.Tests
{
    public class CommonTests
    {
        public class SampleMessage : TinyMessageBase
        {
            public SampleMessage(object sender) : base(sender)
            {
            }
        }

        public class FormViewModel : BaseFormsViewModel
        {
            public string Name { get; set; }
        }

        public class SlowRefreshViewModel : RefreshableFormsViewModel
        {
            public bool Refreshed { get; private set; }

            /// <summary>
            /// The 100 ms delay keeps Refreshed false for a while, so the GetViewModel test passes
            /// only if the refresh is awaited before the view model is handed back.
            /// </summary>
            public override async Task Refresh(bool showLoadingIndicator)
            {
                await Task.Delay(100);
                Refreshed = true;
            }
        }

        [Fact]
        public void ResolveViewModel_MapsPageTypeToItsViewModel()
        {
            StartTests.Launch();

            Assert.IsType<LoadingViewModel>(Ioc.ResolveViewModel(typeof(LoadingPage)));
        }

        [Fact]
        public void TinyMessengerHub_DeliversToSubscriberUntilUnsubscribed()
        {
            var hub = new TinyMessengerHub();
            int received = 0;
            var token = hub.Subscribe<SampleMessage>(m => received++);

            hub.Publish(new SampleMessage(this));
            // After unsubscribing, the second publish must not reach the handler, so the count
            // stays at 1.
            hub.Unsubscribe<SampleMessage>(token);
            hub.Publish(new SampleMessage(this));

            Assert.Equal(1, received);
        }

        [Fact]
        public void IsDirty_AfterAChange()
        {
            // IsDirtyMonitoring is switched on at construction, and the next assertion shows that
            // a freshly built view model starts clean.
            var viewModel = new FormViewModel { IsDirtyMonitoring = true };
            Assert.False(viewModel.IsDirty);

            viewModel.Name = "changed";

            Assert.True(viewModel.IsDirty);
        }

        [Fact]
        public void GetViewModel_ReturnsItOnceRefreshed()
        {
            Assert.True(new SlowRefreshViewModel().GetViewModel<SlowRefreshViewModel>().Refreshed);
        }

        [Fact]
        public void TextProvider_ReturnsTheKeyAndItsArguments()
        {
            var textProvider = new TextProvider();

            Assert.Equal("r5KPL60Qqq", textProvider.GetText<CommonTests>("r5KPL60Qqq"));
            // The provider returns the key itself, and with arguments the key followed by each
            // argument, separated by spaces: NotEmpty, Name and 3 give NotEmpty Name 3. Other
            // tests compare alert and label text against this form.
            Assert.Equal("NotEmpty Name 3", textProvider.GetText<CommonTests>("NotEmpty", "Name", 3));
        }
    }
}
