/*
 * Hosts a web view for a disclaimer and keeps the view model's busy flag raised while a page
 * loads, clearing it when loading ends or is diverted. Navigation to tel:, mailto: or google.com
 * URLs is cancelled and handed to the system launcher instead. After each load, a script sets
 * every link that has a target attribute to open in the same frame. The web view is found by name
 * among the page's children.
 */
using System;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public partial class DisclaimerPage : BaseContentPage
    {
        /// <summary>
        /// Looked up again on each access rather than cached, and null if no child holds the named
        /// view.
        /// </summary>
        private WebView TPWebView => FindWebView();

        public DisclaimerPage()
        {
            InitializeComponent();
        }

        private async void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (BindingContext is DisclaimerViewModel vm)
            {
                vm.IsBusy = true;
            }

            // Matches anywhere in the URL text, not only in the scheme or host.
            if (e.Url.Contains("tel:") || e.Url.Contains("mailto:") || e.Url.Contains("google.com"))
            {
                e.Cancel = true;
                try
                {
                    await Launcher.OpenAsync(new Uri(e.Url));
                }
                catch (Exception)
                {
                    // A failed launch is swallowed, and the finally block still clears the busy
                    // flag.
                    return;
                }
                finally
                {
                    // A cancelled navigation raises no Navigated to clear the busy flag.
                    if (BindingContext is DisclaimerViewModel model)
                    {
                        model.IsBusy = false;
                    }
                }
            }
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                string modifyDOM =
                                @"(function()
                                {
                                    var hyperlinks = document.getElementsByTagName('a');
                                    for(var i = 0; i < hyperlinks.length; i++)
                                    {
                                        if(hyperlinks[i].getAttribute('target') != null)
                                        {
                                            hyperlinks[i].setAttribute('target', '_self');
                                        }
                                    }
                                })()";

                // If the view is not found, the script is skipped, but the finally block still
                // clears the busy flag.
                TPWebView?.Eval(modifyDOM);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (BindingContext is DisclaimerViewModel vm)
                {
                    vm.IsBusy = false;
                }
            }
        }

        private WebView FindWebView()
        {
            // Returns the web view from the name scope of the first child that resolves it.
            foreach (var element in ((IPageController)this).InternalChildren)
            {
                var webView = element.FindByName<WebView>("TPWebView");
                if (webView != null)
                    return webView;
            }

            return null;
        }
    }
}
