/*
 * Registers each selected household student with the endpoint client, then reloads the students
 * and fills the third drawer step with the first student's details, meal-control settings and an
 * overall success, partial or failure message. FinishAddingStudent moves the handler's
 * StudentsLoaded subscription from OnStudentsLoaded to the local OnAddedStudentsLoaded before
 * starting the StudentLoader. The local handler restores that subscription in its finally block
 * and passes the loaded students on to the normal path. The drawer is then set to step 1 on the
 * main thread.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;

using Plugin.Fingerprint.Abstractions;

using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Localization;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Localization;
using SylaTra.Service;
using SylaTra.ViewModel.Loader;
using SylaTra.ViewModel.Models;
using SylaTra.ViewModel.ViewModels.AddStudentViewModelStep;

using static SylaTra.Application.Common.SystemConfiguration;
using static SylaTra.ViewModel.ViewModels.AddStudentViewModelStep.AddStudentResponse;

using DistrictSetting = SylaTra.Application.Common.Models.District.DistrictSetting;

#endregion using

namespace SylaTra.ViewModel.ViewModels
{
    public partial class HomeViewModel : RefreshableFormsViewModel, IQueryAttributable
    {
        /// <summary>
        /// AddStudent is called once per selected student before the reload starts, so the
        /// responses list is complete by the time the local handler reads it.
        /// </summary>
        private async void FinishAddingStudent(IEndpointClient client)
        {
            AddStudentResult response;
            List<AddStudentResponse> addStudentResponses = new List<AddStudentResponse>();

            // Only students with IsSelected set are sent; with none selected the list stays empty
            // and the selection check in the handler skips the step-three update.
            foreach (var s in HouseholdStudents.Where(p => p.IsSelected))
            {
                StudentRegistration studentRegDirect = new StudentRegistration
                {
                    DistrictSID = s.DistrictSID,
                    FirstName = s.FirstName,
                    LastName = s.LastName,
                    StudentID = s.StudentID,
                    SchoolSID = s.SchoolSID,
                    DateOfBirth = s.DateOfBirth
                };

                response = client.AddStudent(studentRegDirect, SessionState.SecurityContext.SessionToken);
                AddStudentResponse addStudentResponse = new AddStudentResponse();
                addStudentResponse.ResponseResult = response;
                addStudentResponse.studentRegDirect = new StudentRegistration();
                // Each result is kept with the registration that produced it, so the handler can
                // show the first student's name and ID next to that student's outcome.
                addStudentResponse.studentRegDirect = studentRegDirect; addStudentResponses.Add(addStudentResponse);
            }

            // This local function captures addStudentResponses from this call and is subscribed
            // for a single load only.
            void OnAddedStudentsLoaded(object s, IEnumerable<Student> e)
            {
                try
                {
                    if (HouseholdStudents.Where(d => d.IsSelected).ToList().Count > 0)
                    {
                        // Index 2 is the third drawer step; if it is not a HomeDrawerStepThree
                        // nothing is updated, but the finally block still restores the normal
                        // handler.
                        var homeStep3View = DrawerSteps[2] as HomeDrawerStepThree;
                        if (homeStep3View != null)
                        {
                            if (addStudentResponses != null)
                            {
                                var firstResponse = addStudentResponses.FirstOrDefault();
                                // IsAddMoreStudent is true when at least one household student is
                                // still unselected.
                                homeStep3View.IsAddMoreStudent = HouseholdStudents?.Where(x => !x.IsSelected).Count() > 0;
                                homeStep3View.FirstName = firstResponse.studentRegDirect.FirstName;
                                homeStep3View.LastName = firstResponse.studentRegDirect.LastName;
                                homeStep3View.StudentID = firstResponse.studentRegDirect.StudentID;
                                // Only the first response decides ResponseError, and any result
                                // other than Success shows the duplicate-student text.
                                homeStep3View.ResponseError = firstResponse.ResponseResult == AddStudentResult.Success
                                    ? null
                                    : TextProvider.GetText<AddStudentViewModel>(AddStudentLocalizationKeys.DuplicateStudent);

                                // The loaded student is matched to the first registration by
                                // StudentID; if none matches, _student is null and the
                                // meal-control properties keep their earlier values.
                                _student = e.FirstOrDefault(x => x.StudentID.Equals(firstResponse?.studentRegDirect.StudentID ?? string.Empty));
                                if (_student != null)
                                {
                                    LowBalanceWarningAmount = _student.LowBalanceWarningAmount;
                                    WillReceiveLowBalanceWarning = _student.WillReceiveLowBalanceWarning;
                                    DailySpendingLimit = _student.MealControlDailySpendingLimit;
                                    WeeklySpendingLimit = _student.MealControlWeeklySpendingLimit;
                                    // À la carte is allowed only when MealOption equals
                                    // "mealsoralc", ignoring case.
                                    AllowAlaCarte = string.Compare("mealsoralc", _student.MealOption, StringComparison.CurrentCultureIgnoreCase) == 0;
                                    // Each toggle is on only for a positive limit, e.g. a daily
                                    // limit of 0 leaves it off and 5 turns it on.
                                    DailySpendsToggleEnabled = _student.MealControlDailySpendingLimit > 0;
                                    WeeklySpendsToggleEnabled = _student.MealControlWeeklySpendingLimit > 0;
                                }

                                // These notifications are raised even when no student matched, so
                                // bound controls and derived validation values refresh either way.
                                RaisePropertyChanged(() => CurrentDistrict);
                                RaisePropertyChanged(() => CanEditAlaCarte);
                                RaisePropertyChanged(() => HasMealControls);
                                RaisePropertyChanged(() => IsLowBalanceValid);
                                RaisePropertyChanged(() => IsDailySpendingLimitValid);
                                RaisePropertyChanged(() => IsWeeklySpendingLimitValid);
                                RaisePropertyChanged(() => DailySpendingLimitValidationMessage);
                                RaisePropertyChanged(() => WeeklySpendingLimitValidationMessage);
                                RaisePropertyChanged(() => LowBalanceWarningAmount);
                                RaisePropertyChanged(() => WillReceiveLowBalanceWarning);
                                RaisePropertyChanged(() => DailySpendingLimit);
                                RaisePropertyChanged(() => WeeklySpendingLimit);
                                RaisePropertyChanged(() => AllowAlaCarte);
                                RaisePropertyChanged(() => CanEditMealControls);
                                RaisePropertyChanged(() => PushNotificationsEnabled);

                                // Both flags are taken over every response, e.g. one Success and
                                // one other result makes both false and picks the partial-failure
                                // text.
                                var allFailed = addStudentResponses.Select(g => g.ResponseResult).All(c => c != AddStudentResult.Success);
                                var allSucceeded = addStudentResponses.Select(g => g.ResponseResult).All(c => c == AddStudentResult.Success);

                                homeStep3View.ErrorMessage = allFailed
                                    ? TextProvider.GetText<AddStudentViewModel>("AddSelectedStudentAllFailure")
                                    : allSucceeded ? TextProvider.GetText<HomeViewModel>("AddStudentSuccess")
                                    : TextProvider.GetText<AddStudentViewModel>("AddSelectedStudentPartialFailure");

                            }
                        }
                    }
                }catch(Exception ex)
                {
                    // A failure in the update is logged when a crash logger resolves, and a
                    // message with the app name text is then sent.
                    if (Application.Common.Ioc.TryResolve(out ICrashLogger logger))
                    {
                        logger.LogException(ex);
                    }
                    _messageDialog.SendMessage(TextProvider.GetText(AppLocalizationKeys.AppName_SylaTra));
                }
                finally
                {
                    // The normal subscription is restored and e is replayed through
                    // OnStudentsLoaded, so the regular student handling runs after success or
                    // failure.
                    _handler.StudentsLoaded -= OnAddedStudentsLoaded;
                    _handler.StudentsLoaded += OnStudentsLoaded;
                    _handler.OnStudentsLoaded(e);
                }
            }

            // The student layout shows its loading state until the reload is handled.
            StudentLayoutState = LayoutState.Loading;
            // The swap happens before Load so that the next StudentsLoaded event reaches
            // OnAddedStudentsLoaded and not OnStudentsLoaded.
            _handler.StudentsLoaded -= OnStudentsLoaded;
            _handler.StudentsLoaded += OnAddedStudentsLoaded;
            _handler.GetLoader<StudentLoader>().Load();
            // DrawerStep and DrawerLength drive bound UI, so they are changed on the main thread.
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                DrawerStep = 1;
                RaisePropertyChanged(() => DrawerLength);
            });
        }
    }
}
