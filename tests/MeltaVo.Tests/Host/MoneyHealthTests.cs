/*
 * Drives the app's health area end to end: after login it seeds one closed sickness report into
 * the store, then walks the overview, the two-step sick report and the recovery screen. Each step
 * waits with RunUntil, either on a view or on the user's health array in the store, so the asserts
 * check what the backend mock actually wrote as well as what the screen shows. The report node
 * taken after step one is read again at the end, so the recovery must update that same stored
 * report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Views;
using MeltaVo.Core.Code.Health.HealthReportSick;
using MeltaVo.Droid.Code.Health.HealthReportSick;
using MeltaVo.Droid.Code.HolidayBalance;
using MeltaVo.Tests.Support;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.DatePickers;
using MileFen.Droid.Source.Molecules.DropDowns;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Selectors;
using MileFen.Droid.Source.Molecules.TimePickers;
using Xunit;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so this test and the other host tests
    /// sharing AppCollection never run at once.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class MoneyHealthTests
    {
        // Jobs: health overview, report sick (both steps) and report recovery. The flyout's health
        // item lists the user's reports and offers a sickness report; step one, titled per field, keeps Continue off while the
        // expected recovery lies before the first day, then sends the report; step two closes the flow. The
        // overview then offers the recovery: a day before the first sick day is refused by the backend and
        // marked on the date, today closes the report.
        [Fact]
        public void ReportSickInTwoStepsThenRecovery()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var health = app.Store.FindUser("jan.jansen")["health"].AsArray();
            // The seeded report already has a recovery date, so it is closed and the overview has
            // no open report; this is why the recovery card is expected to be Gone before the new
            // report is sent.
            lock (app.Store.Lock) health.Add(JsonNode.Parse("""{ "firstSicknessDate": "2026-01-05 08:00", "creationDate": "2026-01-05 07:30", "recoveryDate": "2026-01-07 08:00", "sicknessType": "SICKNESS" }"""));
            app.OpenFlyoutItem("navigation_health_sickness_message");

            var overview = app.WaitForFragment<HealthOverviewFragment>();
            // Two rows: the report the store already held for the user plus the seeded one, which
            // is also why the array is expected to reach three after sending.
            app.RowsOf(overview.View, R.Id.health_overview_list_view, 2);
            Assert.Equal(ViewStates.Gone, overview.View.FindViewById(R.Id.health_overview_report_recovery).Visibility);
            app.Click(overview.View.FindViewById(R.Id.health_overview_report_sick_button));

            var tabs = app.WaitFor<HealthReportSickTabBarActivity>();
            Assert.Equal(((HealthReportSickTabBarViewModel)tabs.ViewModel).ScreenTitleText, tabs.FindViewById<Header>(R.Id.HealthReportSickTabBarActivity_Header).NavigationBarTitle);
            var stepOneFragment = app.WaitForFragment<HealthReportSickStepOneFragment>();
            var stepOne = stepOneFragment.View;
            var dropDown = stepOne.FindViewById<DropDown>(R.Id.HealthReportSickStepOneFragment_TypeDropDown);
            var labels = (HealthReportSickStepOneViewModel)stepOneFragment.ViewModel;
            // Assert.Subset passes when every label from the view model appears among the texts
            // shown in step one; other texts on screen do not fail it.
            Assert.Subset(WorkFlows.Texts(stepOne).ToHashSet(), new HashSet<string> { labels.SubtitleText, labels.FirstDateTitleText, labels.TimeTitleText,
                labels.PhonenumberTitleText, labels.TypeTitleText, labels.TypeHintText, labels.ExpectedLastDateTitleText, labels.ConditionsTitleText });
            // Tapping the drop-down's first child opens it, and the first entry inside its second
            // child picks the first sickness type.
            app.Click(dropDown.GetChildAt(0));
            app.Click(((ViewGroup)dropDown.GetChildAt(1)).GetChildAt(0));
            stepOne.FindViewById<DatePicker>(R.Id.HealthReportSickStepOneFragment_DatePicker).SelectedDate = DateTime.Today;
            stepOne.FindViewById<TimePicker>(R.Id.HealthReportSickStepOne_TimePicker).SelectedTime = DateTime.Today.AddHours(9);
            var expected = stepOne.FindViewById<DatePicker>(R.Id.HealthReportSickStepOneFragment_ExpectedDatePicker);
            // Yesterday lies before today's first sick day, which is the only reason Continue must
            // stay disabled below.
            expected.SelectedDate = DateTime.Today.AddDays(-1);
            stepOne.FindViewById<InputFieldWithFeedback>(R.Id.HealthReportSickStepOneFragment_InputPhone).EditText.Text = "0612345678";
            // With the confirmation ticked, the disabled button and ContentError below can come
            // only from the expected date.
            app.Click(stepOne.FindViewById(R.Id.HealthReportSickStepOneFragment_AllFieldsAreCorrect));
            var continueButton = stepOne.FindViewById<SingleTextButtonBottomSheet>(R.Id.HealthReportSickStepOneFragment_BottomSheet).FirstTextButton;
            Assert.True(continueButton.IsDisabled);
            Assert.Equal(DatePickerContentState.ContentError, expected.ContentState);

            // Three days ahead is after the first day, so the same button becomes enabled with no
            // other change.
            expected.SelectedDate = DateTime.Today.AddDays(3);
            Assert.False(continueButton.IsDisabled);
            app.Click((View)continueButton);
            // The count goes from two to three only once the backend has stored the new report.
            app.RunUntil(() => health.Count == 3, "the sickness report");
            var report = (JsonObject)health.Last();
            // The first sick day is stored as the picked date plus the picked time, in the form
            // yyyy-MM-dd HH:mm.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd") + " 09:00", (string)report["firstSicknessDate"]);
            Assert.Equal("0612345678", (string)report["phoneNumber"]);

            var pager = app.WaitFor<HealthReportSickTabBarActivity>().FindViewById<AndroidX.ViewPager.Widget.ViewPager>(R.Id.HealthReportSickumActivity_LockableViewPager);
            // Page index 1 of the pager is step two; the pager moves there by itself after the
            // report is sent.
            app.RunUntil(() => pager.CurrentItem == 1, "step two");
            var stepTwo = app.WaitForFragment<HealthReportSickStepTwoFragment>().View;
            // Waits until the description text is set, so the tap below hits a fully loaded step
            // two.
            app.RunUntil(() => stepTwo.FindViewById<BodyMTextField>(R.Id.HealthReportSickStepTwoFragment_TextFieldDescription).Text != null, "step two");
            app.Click((View)stepTwo.FindViewById<SingleTextButtonBottomSheet>(R.Id.HealthReportSickStepTwoFragment_Bottomsheet).FirstTextButton);
            overview = app.WaitForFragment<HealthOverviewFragment>();
            app.RowsOf(overview.View, R.Id.health_overview_list_view, 3);
            var recoveryCard = overview.View.FindViewById(R.Id.health_overview_report_recovery);
            // The card becomes visible because the new report has no recovery date yet.
            app.RunUntil(() => recoveryCard.Visibility == ViewStates.Visible, "the recovery card");

            app.Click(overview.View.FindViewById(R.Id.health_overview_report_recovery_button));
            var recovery = app.WaitFor<HealthReportRecoveryActivity>();
            var recoveryModel = (MeltaVo.Core.Code.Health.HealthReportRecovery.HealthReportRecoveryViewModel)recovery.ViewModel;
            Assert.Subset(WorkFlows.Texts(recovery.Window.DecorView).ToHashSet(), new HashSet<string> { recoveryModel.SubtitleText, recoveryModel.RecoveryTimeTitle, recoveryModel.RecoveryDateTitle });
            var day = recovery.FindViewById<DatePicker>(R.Id.HealthReportRecoveryActivity_DatePicker);
            // Five days back lies before today's first sick day. The backend refuses it and the
            // picker shows Error, a different state from the ContentError that step one sets on
            // its own.
            day.SelectedDate = DateTime.Today.AddDays(-5);
            recovery.FindViewById<TimePicker>(R.Id.HealthReportRecoveryActivity_TimePicker).SelectedTime = DateTime.Today.AddHours(10);
            var send = (View)recovery.FindViewById<SingleTextButtonBottomSheet>(R.Id.HealthReportRecoveryActivity_BottomSheet).FirstTextButton;
            app.Click(send);
            app.RunUntil(() => day.ContentState == DatePickerContentState.Error, "the refused day");
            // The refusal left the stored report without a recovery date.
            Assert.Null(report["recoveryDate"]);

            day.SelectedDate = DateTime.Today;
            app.Click(send);
            app.RunUntil(() => recovery.IsFinishing, "the recovery screen to close");
            // The accepted recovery is written into the same report node, again as date plus
            // picked time.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd") + " 10:00", (string)report["recoveryDate"]);
        }
    }
}
