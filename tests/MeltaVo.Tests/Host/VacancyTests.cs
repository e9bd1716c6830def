using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Views.InputMethods;
using MeltaVo.Core.Code.Vacancies.VacanciesLocationSearch;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Code.Vacancies.VacanciesLocationSearch;
using MeltaVo.Droid.Code.Vacancies.VacanciesRefinedSearch;
using MeltaVo.Droid.Code.Vacancies.VacanciesResult;
using MeltaVo.Tests.Support;
using static MeltaVo.Tests.Support.HostApp;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.Selectors;
using MeltaVo.Droid.Code.Vacancies.DirectApplyThankYou;
using MeltaVo.Droid.Code.Vacancies.VacanciesDetail;
using MeltaVo.Droid.Code.Vacancies.VacanciesDirectApplyForm;
using MeltaVo.Droid.Code.Vacancies.VacanciesDirectApplyPreviousMotivations;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.MultiLineInputFields;
using MeltaVo.Droid.Code.Vacancies.VacanciesApply;
using MeltaVo.Droid.Code.Vacancies.VacanciesMyApplications;
using MeltaVo.Droid.Code.Vacancies.VacanciesMyApplicationsMotivation;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons;
using MeltaVo.Droid.Code.Vacancies.VacanciesPersonalized;
using MeltaVo.Droid.Code.Vacancies.VacanciesSavedVacancies;
using MileFen.Droid.Source.Molecules.Toasts;
using Xunit;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    // Vacancy jobs from the app's start, through their screens on the Android host.
    [Collection(AppCollection.Name)]
    public class VacancyTests
    {
        // Search results, refine the search and pick a location, as a guest: the flyout's vacancies item shows the
        // open vacancies newest first, a page at a time (scrolled to the end, the next page's); the header's filter
        // button opens the refined search, which shows its filter rows by name under their section's title (the
        // panel for more rows below the first ones) and whose reset clears a keyword and a ticked row; a keyword and a
        // city picked on the location page (an unknown city is marked first, and so is a partial one, whose suggestion
        // can still be picked) narrow the search, and its result
        // button brings the narrowed list back.
        [Fact]
        public void SearchResultsRefineAndPickLocation()
        {
            using var app = HostApp.Start();
            var vacancies = app.Store.Root["vacancies"].AsArray();
            for (var i = 0; i < 20; i++)
            {
                var older = vacancies[1].DeepClone();
                older["id"] = $"V-2{i:00}";
                older["title"] = $"Magazijnmedewerker {i}";
                older["date"] = DateTime.Today.AddDays(-10 - i).ToString("yyyy-MM-dd");
                vacancies.Add(older);
            }
            app.CloseLanguageChoice();
            app.OpenFlyoutItem("navigation_searchjobs_vacancies_message");
            var results = app.WaitForFragment<VacanciesResultFragment>();
            app.RunUntil(() => Titles(results.View).Count() == 20, "the results");
            Assert.Equal(new[] { "Orderpicker", "Bediening restaurant", "Heftruckchauffeur", "Productiemedewerker" }, Titles(results.View).Take(4));
            app.ScrollToEnd(results.View, R.Id.listView, 24);
            Assert.Equal(24, Titles(results.View).Distinct().Count());

            app.Click(HostApp.ViewsOf<Header>(app.Current).First().NavigationSecondRightImageButton);
            var refine = app.WaitFor<VacanciesRefinedSearchActivity>();
            var rows = HostApp.ViewsOf<CheckBoxSelector>(refine);
            app.RunUntil(() => rows.Count() == 5, "the filter rows");
            Assert.Equal("Branche", refine.FindViewById<TitleSTextField>(R.Id.jobDisciplineTitle).Text);
            Assert.Equal(new[] { "Logistiek", "Horeca", "Productie", "MBO", "HBO" }, rows.Select(r => r.Text));
            var order = new[] { R.Id.jobDisciplineTitle, R.Id.listViewJobDisciplinesPartOne, R.Id.expansionPanel };
            Assert.Equal(order, HostApp.ViewsOf<View>(refine).Select(v => v.Id).Where(order.Contains));
            var keyword = refine.FindViewById<InputField>(R.Id.searchFunctionInputfield);
            app.Type(keyword, "kantoor");
            app.Click(rows.First());
            app.Click(refine.FindViewById<View>(R.Id.resetFilterButton));
            app.RunUntil(() => keyword.Text == "" && !rows.First().IsChecked, "the reset filter");
            app.Type(keyword, "restaurant");
            app.Click(refine.FindViewById<ActionInputFieldWithFeedback>(R.Id.searchLocationControlWithFeedbackText).EditText);
            var location = app.WaitFor<VacanciesLocationSearchActivity>();
            var city = location.FindViewById<ActionInputFieldWithFeedback>(R.Id.locationInputTextField);
            app.Type(city, "Nergenshuizen");
            city.EditText.OnEditorAction(ImeAction.Search);
            app.Settle();
            Assert.Equal(InputFieldContentState.HintMessageNegative, city.ContentState);
            app.Type(city, "Utr");
            app.RunUntil(() => HostApp.ViewsOf<ListItem>(location).Any(), "the city suggestions");
            city.EditText.OnEditorAction(ImeAction.Search);
            app.Settle();
            Assert.Equal(InputFieldContentState.HintMessageNegative, city.ContentState);
            app.Click(HostApp.ViewsOf<ListItem>(location).Single(i => i.Text == "Utrecht"));
            Assert.Same(refine, app.WaitFor<VacanciesRefinedSearchActivity>());
            var searchField = refine.FindViewById<ActionInputFieldWithFeedback>(R.Id.searchLocationControlWithFeedbackText);
            app.RunUntil(() => searchField.Text == "Utrecht", "the picked city");
            var search = (View)refine.FindViewById<SingleTextButtonBottomSheet>(R.Id.vacanciesRefinedSearchBottomSheet).FirstTextButton;
            app.RunUntil(() => !((MileFen.Droid.Source.Molecules.Buttons.DefaultButtons.BaseDefaultButton)search).IsDisabled, "the search button");
            app.Click(search);

            app.WaitFor<MainActivity>();
            app.RunUntil(() => Titles(results.View).SequenceEqual(new[] { "Bediening restaurant" }), "the narrowed results");
        }

        // Vacancy detail (save, share, contact) and direct apply with the form, reusing a previous motivation, as
        // jan.jansen: a result opens the detail with its title; share and the contact person's e-mail go to the
        // device; the star saves it, and the app's push sync puts it in the backend's saved list. Apply opens the
        // form with his e-mail; a malformed phone number keeps Apply disabled; the earlier motivation is picked on
        // its page, then cleared (the motivation is optional) and sent; the thank-you page shows its title and body, and the
        // backend holds the application without a motivation.
        // A second direct application that day is refused with a toast and no form.
        [Fact]
        public void DetailSaveShareContactAndDirectApplyWithPreviousMotivation()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var user = app.Store.FindUser("jan.jansen");
            app.OpenFlyoutItem("navigation_searchjobs_vacancies_message");
            var results = app.WaitForFragment<VacanciesResultFragment>();
            app.RunUntil(() => Titles(results.View).Count() == 4, "the results");

            app.Click(Row(results.View, "Orderpicker"));
            var detail = app.WaitFor<VacanciesDetailActivity>();
            var header = detail.FindViewById<HeaderExpandingContent>(R.Id.header_body);
            app.RunUntil(() => header.HeaderContent.Title == "Orderpicker", "the detail");
            Assert.Contains(HeaderRows(header), r => r.StartsWith("€"));
            Microsoft.Maui.DeviceLog.Clear();
            app.Click(header.NavigationSecondRightImageButton);
            app.Click(detail.FindViewById<View>(R.Id.vacanciesdetail_contact_email));
            Assert.Contains(Microsoft.Maui.DeviceLog.Entries, e => e.StartsWith("Share:") && e.Contains("V-101"));
            Assert.Contains(Microsoft.Maui.DeviceLog.Entries, e => e.StartsWith("Email: compose to lisa@example.org"));

            var sheet = detail.FindViewById<TextButtonAndImageToggleButtonBottomSheet>(R.Id.textbutton_checkbox_bottomsheet);
            app.Click((View)sheet.ImageToggleButton);
            app.RunUntil(() => user["savedVacancies"].AsArray().Any(v => (string)v == "V-101"), "the saved vacancy in the backend");

            var apply = (View)sheet.FirstTextButton;
            app.RunUntil(() => !((BaseDefaultButton)apply).IsDisabled, "the apply button");
            app.Click(apply);
            var form = app.WaitFor<VacanciesDirectApplyFormActivity>();
            Assert.Equal("jan.jansen@example.nl", form.FindViewById<InputField>(R.Id.email_input_field).Text);
            var phone = form.FindViewById<InputFieldWithFeedback>(R.Id.phone_number_input_field);
            var send = (BaseDefaultButton)form.FindViewById<SingleTextButtonBottomSheet>(R.Id.bottom_sheet).FirstTextButton;
            phone.EditText.Text = "06-12";
            app.Settle();
            Assert.True(send.IsDisabled);
            phone.EditText.Text = "0612345678";
            app.Click(form.FindViewById<View>(R.Id.navigational_list_item_previous_motivations));
            var previous = app.WaitFor<VacanciesDirectApplyPreviousMotivationsActivity>();
            app.Click((View)previous.FindViewById<SingleTextButtonBottomSheet>(R.Id.buttonBottomSheet).FirstTextButton);
            Assert.Same(form, app.WaitFor<VacanciesDirectApplyFormActivity>());
            var motivation = form.FindViewById<MultiLineInputField>(R.Id.motivation_input_field);
            app.RunUntil(() => motivation.Text == "Ik werk al bij deze bakkerij via het uitzendbureau.", "the reused motivation");
            motivation.EditText.Text = "";
            app.Settle();
            Assert.False(send.IsDisabled);
            app.Click(send);
            var thanks = app.WaitFor<VacanciesDirectApplyThankYouActivity>();
            Assert.Equal(OnboardingFlow.Text(app, "vacancies_directapplythankyou_thankyou_title", MeltaVo.Core.Code.Common.Services.Text.TextType.Title), thanks.FindViewById<TitleLTextField>(R.Id.vacanciesThankYouTitle).Text);
            Assert.Equal(OnboardingFlow.Text(app, "vacancies_directapplythankyou_thankyou_body1_body", MeltaVo.Core.Code.Common.Services.Text.TextType.Body), thanks.FindViewById<BodyMTextField>(R.Id.vacanciesThankYouBodyPartOne).Text);
            var application = user["applications"].AsArray().Last();
            Assert.Equal("V-101", (string)application["vacancyId"]);
            Assert.True(string.IsNullOrEmpty((string)application["motivation"]));

            app.Click((View)thanks.FindViewById<SingleTextButtonBottomSheet>(R.Id.bottomSheetVacanciesThankYou).FirstTextButton);
            results = app.WaitForFragment<VacanciesResultFragment>();
            app.RunUntil(() => Titles(results.View).Contains("Bediening restaurant"), "the results again");
            app.Click(Row(results.View, "Bediening restaurant"));
            detail = app.WaitFor<VacanciesDetailActivity>();
            header = detail.FindViewById<HeaderExpandingContent>(R.Id.header_body);
            app.RunUntil(() => header.HeaderContent.Title == "Bediening restaurant", "the second detail");
            apply = (View)detail.FindViewById<TextButtonAndImageToggleButtonBottomSheet>(R.Id.textbutton_checkbox_bottomsheet).FirstTextButton;
            app.RunUntil(() => !((BaseDefaultButton)apply).IsDisabled, "the apply button");
            app.Click(apply);
            Assert.IsType<VacanciesDetailActivity>(app.Current);
            Assert.DoesNotContain(user["applications"].AsArray(), a => (string)a["vacancyId"] == "V-103");
        }

        // Apply on the website, as jan.jansen: a vacancy without salary shows its details but no salary row; without
        // direct apply it opens the website's apply page in the web view, whose back button returns to the vacancy.
        [Fact]
        public void ApplyOnWebsite()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("navigation_searchjobs_vacancies_message");
            var results = app.WaitForFragment<VacanciesResultFragment>();
            app.RunUntil(() => Titles(results.View).Count() == 4, "the results");
            app.Click(Row(results.View, "Heftruckchauffeur"));
            var detail = app.WaitFor<VacanciesDetailActivity>();
            var header = detail.FindViewById<HeaderExpandingContent>(R.Id.header_body);
            app.RunUntil(() => HeaderRows(header).Contains("Amsterdam"), "the vacancy's details");
            Assert.DoesNotContain(HeaderRows(header), r => r.StartsWith("€"));
            var apply = (BaseDefaultButton)detail.FindViewById<TextButtonAndImageToggleButtonBottomSheet>(R.Id.textbutton_checkbox_bottomsheet).FirstTextButton;
            app.RunUntil(() => !apply.IsDisabled, "the apply button");
            app.Click(apply);
            var web = app.WaitFor<VacanciesApplyActivity>().FindViewById<Android.Webkit.WebView>(R.Id.vacancies_apply_webview);
            app.RunUntil(() => web.Url != null, "the apply page");
            Assert.StartsWith("https://example.org/vacatures/V-102/solliciteren", web.Url);
            app.Click(app.Current.FindViewById<Header>(R.Id.vacancies_apply_layout_header).NavigationLeftImageButton);
            Assert.Same(detail, app.WaitFor<VacanciesDetailActivity>());
        }

        // My applications and their motivation, as jan.jansen: the applications tab shows his two applications in the
        // results' place; one's motivation opens on its page and is shared from there. Back, and back on the tab, shows
        // Home with its title.
        [Fact]
        public void MyApplicationsAndMotivation()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var main = app.WaitFor<MainActivity>();
            var homeTitle = main.FindViewById<Header>(R.Id.header).NavigationBarTitle;
            app.OpenFlyoutItem("navigation_searchjobs_vacancies_message");
            var results = app.WaitForFragment<VacanciesResultFragment>();
            var tabs = Descendants(main.FindViewById<View>(R.Id.tabBarVacancies)).OfType<TextToggleButton>().ToList();
            app.Click(tabs[2]);
            var applications = app.WaitForFragment<VacanciesMyApplicationsFragment>();
            Assert.True(applications.View.IsShown && !results.View.IsShown);
            app.RunUntil(() => Texts<TitleSTextField>(applications.View, R.Id.jobTitleTextField).Count() == 2, "the applications");
            Assert.Equal(new[] { "Productiemedewerker", "Logistiek planner" }, Texts<TitleSTextField>(applications.View, R.Id.jobTitleTextField));

            var row = Row(applications.View, "Productiemedewerker");
            app.Click(row.FindViewById<View>(R.Id.viewMotivationsContainer));
            var motivation = app.WaitFor<VacanciesMyApplicationsMotivationActivity>();
            Assert.Equal("Ik werk al bij deze bakkerij via het uitzendbureau.", motivation.FindViewById<BodyMTextField>(R.Id.myApplicationsMotivationText).Text);
            Microsoft.Maui.DeviceLog.Clear();
            app.Click(motivation.FindViewById<Header>(R.Id.header).NavigationSecondRightImageButton);
            Assert.Contains(Microsoft.Maui.DeviceLog.Entries, e => e.StartsWith("Share:") && e.Contains("Ik werk al bij deze bakkerij"));
            app.Back();
            Assert.Same(main, app.WaitFor<MainActivity>());
            app.Back();
            Assert.True(app.WaitForFragment<MeltaVo.Droid.Code.Home.HomeFragment>().View.IsShown);
            Assert.Equal(homeTitle, main.FindViewById<Header>(R.Id.header).NavigationBarTitle);
        }

        // Personalized vacancies and saved vacancies (un-save with undo; pushed to the backend), as jan.jansen: the
        // "for you" tab opens with his saved vacancies; "view all" lists them; un-saving one takes it off the list with
        // an undo toast, undo brings it back; un-saved again, the app's push sync takes it off the backend's list.
        [Fact]
        public void PersonalizedThenSavedWithUndo()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var user = app.Store.FindUser("jan.jansen");
            app.OpenFlyoutItem("navigation_searchjobs_vacancies_message");
            var main = app.WaitFor<MainActivity>();
            app.WaitForFragment<VacanciesResultFragment>();
            app.Click(Descendants(main.FindViewById<View>(R.Id.tabBarVacancies)).OfType<TextToggleButton>().ElementAt(1));
            var personalized = app.WaitForFragment<VacanciesPersonalizedFragment>();
            app.RunUntil(() => Texts<TitleSTextField>(personalized.View, R.Id.title_title_s_text_field).Contains("Bewaarde vacatures"), "the saved section");
            var saved = new[] { "Bediening restaurant", "Heftruckchauffeur" };
            Assert.Equal(saved, Texts<TitleSTextField>(personalized.View, R.Id.vacanciesDetailRelatedVacanciesItemCardView_titleSTextField).Take(2));

            app.Click(Descendants(personalized.View).First(v => v.Id == R.Id.saved_jobs_button));
            var list = app.WaitFor<VacanciesSavedVacanciesActivity>().FindViewById<View>(R.Id.listView);
            app.RunUntil(() => Titles(list).SequenceEqual(saved), "the saved list");
            Unsave(app, list, "Heftruckchauffeur");
            var toast = HostApp.ViewsOf<Toast>(app.Current).Single();
            Assert.Equal(new[] { "Bediening restaurant" }, Titles(list));
            app.Click((View)toast.Button);
            app.RunUntil(() => Titles(list).SequenceEqual(saved), "the undone un-save");

            Unsave(app, list, "Heftruckchauffeur");
            Assert.Equal(new[] { "Bediening restaurant" }, Titles(list));
            app.RunUntil(() => user["savedVacancies"].AsArray().Select(v => (string)v).SequenceEqual(new[] { "V-103" }), "the backend's saved list");
        }

        private static void Unsave(HostApp app, View list, string title)
        {
            HostApp.Shown(Row(list, title).FindViewById<View>(R.Id.favouriteButtonTitle)).PerformClick();
            app.RunUntil(() => HostApp.ViewsOf<Toast>(app.Current).Any(), "the undo toast");
        }

        internal static IEnumerable<string> Texts<T>(View root, int id) where T : Android.Widget.TextView
            => Descendants(root).OfType<T>().Where(t => t.Id == id).Select(t => t.Text);

        /// <summary>The list row (the item view) that shows the vacancy title.</summary>
        internal static View Row(View list, string title)
        {
            View view = Descendants(list).OfType<TitleSTextField>().First(t => t.Text == title);
            while (!(view.Parent is AndroidX.RecyclerView.Widget.RecyclerView))
                view = (View)view.Parent;
            return view;
        }

        /// <summary>The detail header's rows (location, company, hours, salary, ...).</summary>
        private static IEnumerable<string> HeaderRows(HeaderExpandingContent header)
            => Descendants((View)header.HeaderContent.CustomContentContainer).OfType<ListItem>().Select(i => i.Text);

        internal static IEnumerable<string> Titles(View root) => Texts<TitleSTextField>(root, R.Id.descriptionTextField);

    }
}
