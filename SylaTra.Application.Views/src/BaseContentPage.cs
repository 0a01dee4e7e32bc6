/*
 * Base page that ties each page to a view model and drives that view model's lifecycle. The
 * constructor resolves a view model for the concrete page type, initializes it and makes it the
 * binding context. It then installs a default back button and a modal loader whose open state and
 * animation follow the IsBusy binding path. Each appearance starts the view model once or
 * refreshes it and reports the screen to the event tracker. Each disappearance ends the view
 * model.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.ViewModels;
using TinyMessenger;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Telerik.XamarinForms.Primitives;
using Lottie.Forms;

namespace SylaTra.Application.Views
{
    public class BaseContentPage : ContentPage
    {
        private readonly ITinyMessengerHub _messenger;
        private const string IsBusyKey = "IsBusy";

        public int StatusBarHeight { get; set; }

        public BaseContentPage()
        {
            // Resolved by the page's runtime type, so each subclass gets its own view model; a
            // result that is not an IViewModel leaves BindingContext null.
            var vm = Ioc.ResolveViewModel(GetType()) as IViewModel;
            vm?.Init();
            BindingContext = vm;

            On<iOS>().SetUseSafeArea(true);

            // The messenger is stored only through this call and is exposed to subclasses as
            // MessengerHub.
            Ioc.TryResolve(out _messenger);

            // Default back button behavior
            SetBackButton("\uF060");
            SetLoader();
        }

        public Action CustomBackButtonAction { get; set; }



        protected ITinyMessengerHub MessengerHub => _messenger;

        #region Bindable Properties

        public static readonly BindableProperty EnableBackButtonOverrideProperty =
            BindableProperty.Create(nameof(EnableBackButtonOverride), typeof(bool), typeof(BaseContentPage), false, BindingMode.OneWay);

        public bool EnableBackButtonOverride
        {
            get => (bool)GetValue(EnableBackButtonOverrideProperty);
            set => SetValue(EnableBackButtonOverrideProperty, value);
        }


        /// <summary>
        /// The callback fires only when the value changes, and the default true needs none because
        /// SetLoader already binds IsOpen; false detaches the popup from IsBusy and a later true
        /// binds it again.
        /// </summary>
        public static readonly BindableProperty EnableLoaderProperty =
           BindableProperty.Create(nameof(EnableLoader), typeof(bool), typeof(BaseContentPage), true, BindingMode.OneWay, propertyChanged: (b, o, n) => {
               if (b is BaseContentPage page && n is bool enable)
               {
                   if (enable)
                   {
                       page.Loader.SetBinding(RadPopup.IsOpenProperty, IsBusyKey);
                   }
                   else
                   {
                       page.Loader.RemoveBinding(RadPopup.IsOpenProperty);
                   }
               }
           });

        public bool EnableLoader
        {
            get => (bool)GetValue(EnableLoaderProperty);
            set => SetValue(EnableLoaderProperty, value);
        }

        #endregion
        #region Back Button Behavior

        public void SetBackButton(string glyph, string textOverride = null, int size = 0)
        {
            Shell.SetBackButtonBehavior(this, GetBackButtonBehavior(glyph, textOverride, size));
        }

        /// <summary>
        /// A null command falls back to the glyph-only overload, so textOverride and
        /// commandParameter are dropped in that case.
        /// </summary>
        public void SetBackButton(string glyph, ICommand command, object commandParameter = null, string textOverride = null)
        {
            if (command == null)
            {
                SetBackButton(glyph);
                return;
            }

            var backButtonBehavior = GetBackButtonBehavior(glyph, textOverride);
            backButtonBehavior.Command = command;
            backButtonBehavior.CommandParameter = commandParameter;
            Shell.SetBackButtonBehavior(this, backButtonBehavior);
        }

        /// <summary>
        /// Shared by both overloads: a black FontAwesomeRegular glyph with the text Back unless
        /// textOverride is non-null; a size of zero or below becomes 20, so SetBackButton(glyph)
        /// gives 20 while a size of 24 stays 24.
        /// </summary>
        static BackButtonBehavior GetBackButtonBehavior(string glyph, string textOverride, int size = 0)
        {
            BackButtonBehavior backButtonBehavior = new BackButtonBehavior
            {
                IconOverride = new FontImageSource
                {
                    Glyph = glyph,
                    Size = size <= 0 ? 20 : size,
                    Color = Color.Black,
                    FontFamily = "FontAwesomeRegular"
                },
                TextOverride = "Back",
            };
            if (textOverride != null)
            {
                backButtonBehavior.TextOverride = textOverride;
            }

            return backButtonBehavior;
        }

        #endregion


        #region Loader

        RadPopup Loader { get; set; }

        void SetLoader()
        {
            var animationView = new AnimationView()
            {
                Animation = "resource://loader.json?assembly=SylaTra.Application.Views",
                CacheComposition = true,
                RepeatMode = RepeatMode.Infinite,
                WidthRequest = 150,
                HeightRequest = 150,
                AnimationSource = AnimationSource.EmbeddedResource,
            };
            animationView.SetBinding(AnimationView.AutoPlayProperty, IsBusyKey);

            // Modal popup centred on this page over a half-transparent black backdrop; it opens
            // and closes with IsBusy, as the animation plays with it.
            Loader = new RadPopup()
            {
                IsModal = true,
                Placement = PlacementMode.Center,
                OutsideBackgroundColor = Color.FromRgba(0, 0, 0, 0.5),
                PlacementTarget = this,
                Content = animationView
            };

            Loader.SetBinding(RadPopup.IsOpenProperty, IsBusyKey);
        }

        #endregion

        #region Lifecycle

        protected override void OnAppearing()
        {
            Log.Debug("[BaseContentPage] OnAppearing");
            // Start runs only while a BaseFormsViewModel reports it has not started; otherwise,
            // and for any other kind of view model, Refresh is called if it implements
            // IRefreshableViewModel.
            if (BindingContext is BaseFormsViewModel viewmodel && !viewmodel.HasExecutedStart)
            {
                (BindingContext as IViewModel)?.Start();
            }
            else
            {
                (BindingContext as IRefreshableViewModel)?.Refresh();
            }
            GAITrackScreen();
            base.OnAppearing();

            Log.Debug("[BaseContentPage] OnAppearing complete");
        }

        /// <summary>
        /// Ends the view model each time the page leaves the screen, before the base handler runs.
        /// </summary>
        protected override void OnDisappearing()
        {
            Log.Debug("[BaseContentPage] OnDisappearing");
            (BindingContext as IViewModel)?.End();

            base.OnDisappearing();
            Log.Debug("[BaseContentPage] OnDisappearing complete");
        }

        #endregion

        #region GAI

        void GAITrackScreen()
        {
            // Uses the AutomationId when it is set and otherwise the type name, so a CheckoutPage
            // with no AutomationId is tracked as CheckoutPage.
            var screenName = this.AutomationId;

            var tracker = Ioc.Resolve<IEventTracker>();
            if (!string.IsNullOrEmpty(screenName))
                tracker.TrackScreen(screenName);
            else
                tracker.TrackScreen(this.GetType().Name);
        }
        #endregion
    }
}
