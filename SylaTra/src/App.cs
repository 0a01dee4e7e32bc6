/*
 * Sets the app up in its constructor. It registers the shared services in Ioc, starts crash
 * logging and remote configuration, and merges the style dictionaries. It then builds the shell
 * and gives every other page a route, so pages outside the shell's tabs can still be navigated to
 * by name. After that, push registration follows the app's life: it is made on start and resume
 * and dropped on sleep.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Services;
using SylaTra.Application.Notifications;
using SylaTra.Application.Views;
using SylaTra.Application.Views.ResourceDictionaries;
using SylaTra.Application.Views.Styles;
using SylaTra.FeatureFlags;
using SylaTra.FeatureFlags.Common;
using SylaTra.Localization;
using SylaTra.Localization.Interfaces;
using SylaTra.Service;
using SylaTra.Service.Interfaces;
using SylaTra.ViewModel.ViewModels;
using System.Collections.Generic;
using System.Linq;
using TinyMessenger;
using Xamarin.Forms;

namespace SylaTra
{
    /// <summary>
    /// The application: the platform registers its services first, then the app registers the shared ones,
    /// starts the notification hub, loads the views' resources and shows the shell. Every page that the shell
    /// does not hold is reached by its route, the page name in lower case.
    /// </summary>
    public class App : Xamarin.Forms.Application, IApp
    {
        private const string AppCenterSecret = "android=sylatra";
        private INotificationHub _notificationHub;

        public App()
        {
            // Initialize resolves ICrashLogger, which RegisterComponents never registers, so it
            // must already be in Ioc before this constructor runs; the order of these two calls
            // matters only for services registered here.
            RegisterComponents();
            Initialize();
            // Merged before AppShell is constructed, so resources looked up while the shell builds
            // its pages are already present.
            foreach (var resources in new ResourceDictionary[] { new Colors(), new BadgeViews(), new Borders(), new Buttons(), new Inputs(), new Labels(), new ControlTemplates(), new RadioButtonStyle(), new ProductFormResourceDictionary() })
            {
                Resources.MergedDictionaries.Add(resources);
            }

            var shell = new AppShell();
            // Walks item, then section, then content, and collects each content's route; these
            // pages are already reachable through the shell, so the loop below skips them.
            var shellRoutes = shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Items).Select(Routing.GetRoute).ToList();
            // Every concrete Page subclass in the shell's assembly that is not in the shell gets
            // its lower-cased class name as route, e.g. a class OrderDetailPage becomes
            // "orderdetailpage"; two page classes whose names differ only in case would map to the
            // same route.
            foreach (var page in typeof(AppShell).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Page)) && !t.IsAbstract && !shellRoutes.Contains(t.Name.ToLowerInvariant())))
            {
                Routing.RegisterRoute(page.Name.ToLowerInvariant(), page);
            }
            MainPage = shell;
        }

        public void RegisterComponents()
        {
            Ioc.AddViewModelAssembly(typeof(AppShellViewModel).Assembly);
            Ioc.Register<ITinyMessengerHub>(new TinyMessengerHub());
            _notificationHub = new NotificationHub();
            Ioc.Register<ITextProvider>(new TextProvider());
            Ioc.Register<IEndpoint>(new DummyEndpoint());
            // IEndpoint must be registered on the line above, because this line resolves it at
            // registration time.
            Ioc.Register<IEndpointClient>(new EndpointClient(Ioc.Resolve<IEndpoint>()));
            Ioc.Register<INavigationService>(new NavigationService());
            Ioc.Register<IMessageDialog>(new MessageDialog());
            Ioc.Register<IEventTracker>(new EventTracker());
            Ioc.Register<IFeatureRequestor>(new FeatureRequestor());
            Ioc.Register<IValidator>(new GenericValidator(new List<IValidate> { new LengthValidation(8, 128) }));
            Ioc.Register<INetworkAvailability>(new NetworkAvailability());
            Ioc.Register<IDisclaimerMessage>(new DisclaimerMessage());
        }

        public void Initialize()
        {
            Ioc.Resolve<ICrashLogger>().Initialize(AppCenterSecret);
            Global.RemoteConfig.FetchAndActivate();
        }

        /// <summary>
        /// Registration is repeated on every start and resume because OnSleep drops it; TryResolve
        /// makes a platform without an IPlatformNotificationsRegistrar simply skip push.
        /// </summary>
        protected override void OnStart() => RegisterForPush();

        protected override void OnResume() => RegisterForPush();

        protected override void OnSleep()
        {
            // Pairs with RegisterForPush: the app holds a push registration only while it is in
            // the foreground.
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
