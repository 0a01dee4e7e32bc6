using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Services;
using SylaTra.Application.Notifications;
using SylaTra.Application.Views;
using SylaTra.FeatureFlags;
using SylaTra.FeatureFlags.Common;
using SylaTra.Localization;
using SylaTra.Localization.Interfaces;
using SylaTra.Service;
using SylaTra.Service.Interfaces;
using SylaTra.ViewModel;
using System.Collections.Generic;
using TinyMessenger;

namespace SylaTra
{
    /// <summary>
    /// The application: the platform registers its services first, then the app registers the shared ones,
    /// starts the notification hub and shows the shell.
    /// </summary>
    public class App : Xamarin.Forms.Application, IApp
    {
        private const string AppCenterSecret = "android=sylatra";

        private INotificationHub _notificationHub;

        public App()
        {
            RegisterComponents();
            Initialize();
            MainPage = new AppShell();
        }

        public void RegisterComponents()
        {
            Ioc.AddViewModelAssembly(typeof(AppShellViewModel).Assembly);
            Ioc.Register<ITinyMessengerHub>(new TinyMessengerHub());
            Ioc.Register<ITextProvider>(new TextProvider());
            Ioc.Register<IEndpoint>(new DummyEndpoint());
            Ioc.Register<IEndpointClient>(new EndpointClient(Ioc.Resolve<IEndpoint>()));
            Ioc.Register<INavigationService>(new NavigationService());
            Ioc.Register<IMessageDialog>(new MessageDialog());
            Ioc.Register<IEventTracker>(new EventTracker());
            Ioc.Register<IFeatureRequestor>(new FeatureRequestor());
            Ioc.Register<IValidator>(new GenericValidator(new List<IValidate> { new LengthValidation(8, 128) }));
            Ioc.Register<INetworkAvailability>(new NetworkAvailability());
            Ioc.Register<IDisclaimerMessage>(new DisclaimerMessage());
            _notificationHub = new NotificationHub();
        }

        public void Initialize()
        {
            Ioc.Resolve<ICrashLogger>().Initialize(AppCenterSecret);
            Global.RemoteConfig.FetchAndActivate();
        }

        protected override void OnStart() => RegisterForPush();

        protected override void OnResume() => RegisterForPush();

        protected override void OnSleep()
        {
            if (Ioc.TryResolve(out IPlatformNotificationsRegistrar registrar))
            {
                registrar.UnRegister();
            }
        }

        private void RegisterForPush()
        {
            if (Ioc.TryResolve(out IPlatformNotificationsRegistrar registrar))
            {
                registrar.Register();
            }
        }
    }
}
