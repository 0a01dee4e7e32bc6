/*
 * Runs the home screen's refresh pass and the meal-control limit editors. A pass publishes flyout
 * and tab updates, then, guarded by _loading and a semaphore, checks the parent profile. It either
 * shows a missing-info or missing-phone modal, whose completion source gates the next steps, or
 * starts those steps at once. The next steps either run the green-light card prompt once per
 * session or toggle the drawer. The limit editors open a currency input modal bounded by the
 * district's limits.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Models;
using TinyIoC;
using TinyMessenger;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels;

public partial class HomeViewModel : RefreshableFormsViewModel, IQueryAttributable
{
    /// <summary>
    /// A pass that starts while _loading is set returns right after the update messages and the
    /// ShowCartIcon notice.
    /// </summary>
    private async Task InternalRefreshTask()
    {
        _messenger?.PublishAsync(new UpdateFlyoutMessage(this));
        _messenger?.Publish(new UpdateTabsMessage(this));
        RaisePropertyChanged(() => ShowCartIcon);

        if (!_loading)
        {
            _loading = true;
            // If the semaphore isn't acquired within 30 seconds, the pass skips all its work.
            if (await _semaphore.WaitAsync(30000))
            {
                Exception exception = null;
                try
                {
                    // Waits in half-second steps while between one and four worker threads are
                    // busy. The loop exits at once when none are busy or when five or more are
                    // busy. The thread running this pass is not counted: without a UI context the
                    // loop resumes on a worker thread and would otherwise wait for itself forever.
                    ThreadPool.GetAvailableThreads(out int availableWorkerThreads, out int discard);
                    ThreadPool.GetMaxThreads(out int maxWorkerThreads, out discard);
                    var threadsInUse = maxWorkerThreads - availableWorkerThreads - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
                    while (threadsInUse < 5 && threadsInUse != 0)
                    {
                        await Task.Delay(500);
                        ThreadPool.GetAvailableThreads(out availableWorkerThreads, out discard);
                        ThreadPool.GetMaxThreads(out maxWorkerThreads, out discard);
                        threadsInUse = maxWorkerThreads - availableWorkerThreads - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
                    }

                    // Create a TaskCompletionSource to signal when the task should finish
                    var tcs = new TaskCompletionSource<bool>();
                    var parentProfile = SystemConfiguration.SessionState.Parent.Profile;
                    // With no settings service resolved, the prompt counts as dismissed, so the
                    // phone check is off.
                    var phonePromptDismissed = TinyIoCContainer.Current.Resolve<IPlatformSettings>()?.GetBooleanValue(SystemConfiguration.DISMISS_MOBILE_PHONE_PROMPT_KEY) ?? true;
                    // Missing fields means either security answer is absent or there is no email;
                    // a null profile turns off both checks.
                    var showMissingFields = parentProfile is not null && (!parentProfile.HasSecurityAnswerOne || !parentProfile.HasSecurityAnswerTwo || string.IsNullOrEmpty(parentProfile.EmailAddress));
                    var showMissingPhoneNumber = parentProfile is not null && string.IsNullOrEmpty(parentProfile?.MobilePhone) && !phonePromptDismissed;

                    Task startTask = null;
                    // Example: both answers and an email are present, but there is no mobile phone
                    // and no dismissal, so only showMissingPhoneNumber is true and the phone modal
                    // is chosen.
                    if (showMissingFields || showMissingPhoneNumber)
                    {
                        // The modal gets tcs as its FinishSource, so startTask, and with it the
                        // semaphore, stays held until that source is completed.
                        startTask = tcs.Task;
                        var vm = new MissingProfileInfoParameter
                        {
                            Profile = parentProfile,
                            FinishSource = tcs
                        };
                        // show the modal
                        if (showMissingFields)
                        {
                            await MainThread.InvokeOnMainThreadAsync(() => ShowViewModel<MissingProfileInfoViewModel>(vm));

                            // The continuation runs only if the modal's task completes normally. A
                            // cancelled or faulted source skips the follow-up steps. The pass waits
                            // for the steps, so their failure reaches the catch below.
                            startTask = startTask.ContinueWith(async _ =>
                                                {
                                                    // start the rest of the app
                                                    var nextSteps = InternalRefreshNextSteps();
                                                    // InternalRefreshNextSteps has already started, so
                                                    // the delayed selection runs alongside it; clearing
                                                    // EventStudentSelected afterwards stops a later pass
                                                    // from selecting the same student again.
                                                    if (SystemConfiguration.SessionState.EventStudentSelected is not null)
                                                    {
                                                        await Task.Delay(500);
                                                        selectStudent(SystemConfiguration.SessionState.EventStudentSelected);
                                                        SystemConfiguration.SessionState.EventStudentSelected = null;
                                                    }

                                                    await nextSteps;

                                                }, TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();
                        }
                        else
                        {
                            // When both checks hold, only the missing-fields modal is shown.
                            await MainThread.InvokeOnMainThreadAsync(() => ShowViewModel<MissingPhoneViewModel>(vm));

                            startTask = startTask.ContinueWith(async _ =>
                                                {
                                                    // start the rest of the app
                                                    await InternalRefreshNextSteps();
                                                }, TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();
                        }
                    }
                    else
                    {
                        // start the rest of the app
                        startTask = InternalRefreshNextSteps(Task.CompletedTask.ContinueWith(_ =>
                        {
                            // This branch runs only when showMissingPhoneNumber is false, so the
                            // task handed to the overload always yields true.
                            return !showMissingPhoneNumber;
                        }));

                        // The pass awaits startTask, not this continuation, so the cart refresh
                        // runs only after normal completion and may outlast the pass.
                        startTask.ContinueWith(_ => _cartPage.Refresh(),
                                TaskContinuationOptions.OnlyOnRanToCompletion);
                    }

                    // A cancelled modal source makes the continuation cancelled, so this await
                    // throws TaskCanceledException, which is held and rethrown below.
                    await startTask;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }

                // Cleanup runs whether or not the pass failed, because the exception is held. The
                // semaphore and _loading are freed before the banner work, so another pass can
                // start during it.
                _semaphore.Release();
                _loading = false;
                _isStudentRemoved = false;

                SystemConfiguration.SessionState.Parent.ProfileOrValueAddedPageLoaded = true;
                RaisePropertyChanged(() => HasProfileLoaded);

                await ShowHideMarketingBanner();

                if (exception is not null)
                {
                    // Rethrowing through ExceptionDispatchInfo keeps the original stack trace; it
                    // comes after the banner update so the banner runs on failure too.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
                }
            }
        }
    }

    private async Task InternalRefreshNextSteps()
    {
        // Card assignment is tried only when green light is enabled and the registration status is
        // Pending.
        if (SystemConfiguration.SessionState.EnableGreenLight && (SystemConfiguration.SessionState.RegisterGreenLightAccount?.Status == GreenlightRegistrationStatus.Pending ||
                                              SystemConfiguration.SessionState.RegisterGreenLightAccount?.Status == GreenlightRegistrationStatus.Pending))
        {
            // When IsUnlinkedCardExecuted is already set, nothing happens here and the drawer
            // keeps its state.
            if (!SystemConfiguration.SessionState.IsUnlinkedCardExecuted)
            {
                UpdateGreenlightCardCollection(UnlinkedCards);
                if (UnlinkedCards.Count() > 0 && IsGreenLightEnabled)
                {
                    UpdateStudentCollection();
                    await AssignCardPrompt();

                    // Example: three unlinked cards give OrderSteps 3. The flag is set only after
                    // the prompt finishes, so a prompt that throws leaves it unset for a later
                    // pass.
                    OrderSteps = UnlinkedCards.Count();
                    _tracker?.TrackEvent("Has GL Students");

                    SystemConfiguration.SessionState.IsUnlinkedCardExecuted = true;
                }
                else
                {
                    // Flips DrawerOpen rather than setting it, so an open drawer closes and a
                    // closed one opens.
                    DrawerOpen = !DrawerOpen;
                }
            }
        }
        else
        {
            DrawerOpen = !DrawerOpen;
        }

        Ioc.Resolve<ITinyMessengerHub>()?.Publish(new RefreshHomeMessage(this));

    }
    /// <summary>
    /// Does nothing unless CanEditMealControls is true; the new value is saved only through
    /// OnChange.
    /// </summary>
    public async Task SetMealControlDailyMax()
    {
        if (CanEditMealControls)
        {
            var min = CurrentDistrict?.MealControlDailySpendingLimitMin == 0 ? 0 : CurrentDistrict?.MealControlDailySpendingLimitMin ?? 0;
            // The lower bound is the district minimum, or 0 with no district. A maximum of 0, or
            // no district, means no limit (decimal.MaxValue); for example, 25 gives 25.
            decimal setMax = CurrentDistrict?.MealControlDailySpendingLimitMax != 0 ? CurrentDistrict?.MealControlDailySpendingLimitMax ?? decimal.MaxValue : decimal.MaxValue;
            // A maximum of 0 gets the GreaterThan text with only the minimum; any other maximum
            // gets the Between text with both bounds as currency.
            var dailySpendingLimit = new InputModalCurrencyValue(DailySpendingLimit)
            {
                Title = TextProvider.GetText<HomeViewModel>("DailyLimitAmount"),
                SubHeader = CurrentDistrict?.MealControlDailySpendingLimitMax == 0 ? TextProvider.GetText<HomeViewModel>("GreaterThan", min.ToString("C")) : TextProvider.GetText<HomeViewModel>("Between", min.ToString("C"), CurrentDistrict?.MealControlDailySpendingLimitMax.ToString("C") ?? 0.ToString("C")),
                Max = setMax
            };
            // When the modal calls OnChange, the entered Value is copied into DailySpendingLimit
            // and a saved toast is shown.
            dailySpendingLimit.OnChange = () =>
            {
                DailySpendingLimit = dailySpendingLimit.Value;
                _messageDialog.SendToastMessage(TextProvider.GetText<HomeViewModel>("DailyLimitSaved"));
            };

            await ShowViewModel<InputModalViewModel>(dailySpendingLimit);
        }
    }

    public async Task SetMealControlWeeklyMax()
    {
        if (CanEditMealControls)
        {
            // The weekly limits get the same bound rules as the daily editor.
            var min = CurrentDistrict?.MealControlWeeklySpendingLimitMin == 0 ? 0 : CurrentDistrict?.MealControlWeeklySpendingLimitMin ?? 0;

            decimal setMax = CurrentDistrict?.MealControlWeeklySpendingLimitMax != 0 ? CurrentDistrict?.MealControlWeeklySpendingLimitMax ?? decimal.MaxValue : decimal.MaxValue;
            var weeklySpendingLimit = new InputModalCurrencyValue(WeeklySpendingLimit)
            {
                Max = setMax,
                SubHeader = CurrentDistrict?.MealControlWeeklySpendingLimitMax == 0 ? TextProvider.GetText<HomeViewModel>("GreaterThan", min.ToString("C")) : TextProvider.GetText<HomeViewModel>("Between", min.ToString("C"), CurrentDistrict?.MealControlWeeklySpendingLimitMax.ToString("C")) ?? 0.ToString("C"),
                Title = TextProvider.GetText<HomeViewModel>("WeeklyLimitAmount")
            };
            weeklySpendingLimit.OnChange = () =>
            {
                WeeklySpendingLimit = weeklySpendingLimit.Value;
                _messageDialog.SendToastMessage(TextProvider.GetText<HomeViewModel>("WeeklyLimitSaved"));
            };
            await ShowViewModel<InputModalViewModel>(weeklySpendingLimit);
        }
    }
}
