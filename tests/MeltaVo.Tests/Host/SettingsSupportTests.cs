using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Droid.Code.Inbox.InboxTabBar;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using MeltaVo.Droid.Source.Views.Support;
using MeltaVo.Tests.Support;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextImageToggleButtons;
using Xunit;
using Id = MeltaVo.Droid.Resource.Id;

namespace MeltaVo.Tests.Host
{
    // Support from the app's start: the flyout's support item opens the help and feedback chat.
    [Collection(AppCollection.Name)]
    public class SettingsSupportTests
    {
        // Help chat, questions: the chat opens (again after the back key to the main screen, as settings does after the
        // inbox and home tabs) with its question and the reply buttons; a reply is answered and offers the next replies;
        // the placement's contact form sends its subject; the header shows the chat's title and icon, and its left button
        // leaves the chat. Back from settings shows the inbox's or Home's title again, with its tab checked.
        [Fact]
        public void SupportChatAnswersQuestions()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var main = app.WaitFor<MainActivity>();
            var header = main.FindViewById<MileFen.Droid.Source.Molecules.Headers.Header>(Id.header);
            var homeTitle = header.NavigationBarTitle;
            var tabs = HostApp.ViewsOf<TextImageToggleButton>(main).ToList();
            app.Click(tabs[2]);
            app.WaitForFragment<InboxTabBarFragment>();
            var inboxTitle = header.NavigationBarTitle;
            SettingsTests.OpenSettings(app);
            Assert.NotEqual(inboxTitle, header.NavigationBarTitle);
            app.Back();
            Assert.Equal(inboxTitle, header.NavigationBarTitle);
            Assert.Equal(new[] { false, false, true }, tabs.Select(t => t.IsChecked));
            app.Click(tabs[1]);
            SettingsTests.OpenSettings(app);
            Assert.NotEqual(homeTitle, header.NavigationBarTitle);
            app.Back();
            Assert.Equal(homeTitle, header.NavigationBarTitle);
            Assert.Equal(new[] { false, true, false }, tabs.Select(t => t.IsChecked));
            SettingsTests.OpenSettings(app);
            app.Back();
            app.OpenFlyoutItem("basic_help");
            app.WaitFor<SupportView>();
            app.Back();
            app.OpenFlyoutItem("basic_help");
            var support = app.WaitFor<SupportView>();
            var viewModel = (SupportViewModel)support.ViewModel;
            var leftButton = support.FindViewById<ViewGroup>(Id.autoSizingHeader_leftIconWrapper);
            Assert.Equal("support_title", support.FindViewById<TextView>(Id.autoSizingHeader_title).Text);
            Assert.Equal("ic_feedback", ((PlaceholderDrawable)((ImageView)leftButton.GetChildAt(0)).Drawable).Name);
            WaitForOptions(app, support, "mijn loon", "neem contact op", "meld een fout", "geef feedback");
            Assert.Contains(viewModel.ConversationItems.OfType<SupportMessage>(), m => m.MessageText == "Waar kunnen we je mee helpen?");

            app.Click(Options(support).Single(b => b.Text == "mijn loon"));
            app.RunUntil(() => viewModel.ConversationItems.OfType<SupportMessage>().Any(m => m.MessageText == "Je loon wordt elke vrijdag uitbetaald."), "the answer");
            WaitForOptions(app, support, "dank je", "neem contact op");

            // The placement's contact form opens on its hint row; its first subject (Rooster), picked there, lets the form
            // be sent, and a later pick (the hint row gone: Overig, then Rooster again) is the subject sent.
            app.Click(Options(support).Single(b => b.Text == "neem contact op"));
            WaitForForm(app, viewModel);
            var bubble = OpenForm(app, FormButtons(support)[1]);
            var spinner = bubble.FindViewById<AppCompatSpinner>(Id.subjectSpinner);
            var hint = spinner.GetChildAt(spinner.SelectedItemPosition).FindViewById<TextView>(Id.hint_view);
            Assert.True(hint.Visibility == ViewStates.Visible && hint.Text == "support_contact_form_subject_hint");
            PickSubject(app, spinner, "Rooster");
            bubble.FindViewById<AppCompatEditText>(Id.longDescriptionEditText).Text = "Klopt mijn rooster?";
            app.Settle();
            var send = bubble.FindViewById<AppCompatButton>(Id.button);
            Assert.True(send.Enabled);
            PickSubject(app, spinner, "Overig");
            PickSubject(app, spinner, "Rooster");
            app.Click(send);
            app.RunUntil(() => Sent(app, "contactForms").Count == 1, "the contact form at the backend");
            Assert.Equal("Rooster", (string)Sent(app, "contactForms")[0]["subject"]);
            app.Click(leftButton);
            Assert.Same(main, app.WaitFor<MainActivity>());
        }

        // Help chat, forms: "meld een fout" shows the bug report form, "neem contact op" the contact options (pool, online,
        // Go) with their forms, "geef feedback" the feedback form; what the user sends reaches the backend and the chat
        // thanks them and offers the next replies.
        [Fact]
        public void SupportChatSendsBugReportContactFormAndFeedback()
        {
            using var app = HostApp.Start();
            app.LogIn("sanne.student", "Student123!");
            app.OpenFlyoutItem("basic_help");
            var support = app.WaitFor<SupportView>();
            var viewModel = (SupportViewModel)support.ViewModel;
            WaitForOptions(app, support, "mijn loon", "neem contact op", "meld een fout", "geef feedback");

            // Bug report: one form; it is sent to the contact form endpoint as app support.
            app.Click(Options(support).Single(b => b.Text == "meld een fout"));
            var action = WaitForForm(app, viewModel);
            Assert.Equal(SupportActionType.BugAction, action.ActionType);
            var bubble = OpenForm(app, FormButtons(support).Last());
            bubble.FindViewById<AppCompatEditText>(Id.descriptionEditText).Text = "De app sluit af bij het openen van mijn rooster.";
            app.Settle();
            var send = bubble.FindViewById<AppCompatButton>(Id.button);
            Assert.True(send.Enabled);
            app.Click(send);
            app.RunUntil(() => Sent(app, "contactForms").Count == 1, "the bug report at the backend");
            var report = Sent(app, "contactForms")[0];
            Assert.Equal("De app sluit af bij het openen van mijn rooster.", (string)report["description"]);
            Assert.Equal("APP_SUPPORT", (string)report["contactType"]);
            Assert.Equal("sanne.student", (string)report["user"]);
            WaitForMessage(app, viewModel, "Bedankt voor je melding, we zoeken het uit.");
            Assert.True(action.Completed);
            WaitForOptions(app, support, "dank je", "nog een vraag");

            // Contact: the options of the contact info (pool, online support, Go support), each with call and form;
            // the pool's form is sent with the pool's name.
            app.Click(Options(support).Single(b => b.Text == "nog een vraag"));
            WaitForOptions(app, support, "mijn loon", "neem contact op", "meld een fout", "geef feedback");
            app.Click(Options(support).Single(b => b.Text == "neem contact op"));
            action = WaitForForm(app, viewModel);
            Assert.Equal(SupportActionType.ContactAction, action.ActionType);
            Assert.Equal(new[] { SupportContactType.Pool, SupportContactType.OnlineSupport, SupportContactType.GoSupport },
                ((ContactAction)action).ContactItems.Select(i => i.ContactType));
            var formButtons = FormButtons(support).TakeLast(3).ToList();
            bubble = OpenForm(app, formButtons[0]);
            Assert.Equal("Flexpool Midden", bubble.FindViewById<TextView>(Id.titleTextView).Text);
            Assert.NotNull(bubble.FindViewById<AppCompatButton>(Id.callButton));
            bubble.FindViewById<AppCompatEditText>(Id.descriptionEditText).Text = "Kan ik volgende week minder uren werken?";
            app.Settle();
            app.Click(bubble.FindViewById<AppCompatButton>(Id.button));
            app.RunUntil(() => Sent(app, "contactForms").Count == 2, "the contact form at the backend");
            var form = Sent(app, "contactForms")[1];
            Assert.Equal("Kan ik volgende week minder uren werken?", (string)form["description"]);
            Assert.Equal("POOL", (string)form["contactType"]);
            Assert.Equal("Flexpool Midden", (string)form["jobName"]);
            WaitForMessage(app, viewModel, "Bedankt, we nemen snel contact met je op.");
            Assert.True(action.Completed);
            WaitForOptions(app, support, "dank je", "nog een vraag");

            // Feedback: subject, short and long description; the send button waits for all three.
            app.Click(Options(support).Single(b => b.Text == "nog een vraag"));
            WaitForOptions(app, support, "mijn loon", "neem contact op", "meld een fout", "geef feedback");
            app.Click(Options(support).Single(b => b.Text == "geef feedback"));
            action = WaitForForm(app, viewModel);
            Assert.Equal(SupportActionType.FeedbackAction, action.ActionType);
            bubble = OpenForm(app, FormButtons(support).Last());
            send = bubble.FindViewById<AppCompatButton>(Id.button);
            bubble.FindViewById<AppCompatEditText>(Id.shortDescriptionEditText).Text = "Donkere modus";
            bubble.FindViewById<AppCompatEditText>(Id.longDescriptionEditText).Text = "Graag een donkere modus voor 's avonds.";
            app.Settle();
            Assert.False(send.Enabled);
            // The user opens the subject spinner and taps the row that shows Home (Message's row below it).
            var spinner = bubble.FindViewById<AppCompatSpinner>(Id.subjectSpinner);
            app.Click(spinner);
            spinner.SetSelection(Enumerable.Range(0, spinner.Count).Single(i => spinner.Adapter.GetDropDownView(i, null, spinner).FindViewById<TextView>(Id.drop_down_view).Text == "support_contact_form_subject_Home"));
            app.Settle();
            Assert.True(send.Enabled);
            app.Click(send);
            app.RunUntil(() => Sent(app, "feedback").Count == 1, "the feedback at the backend");
            var sentFeedback = Sent(app, "feedback")[0];
            Assert.Equal("Donkere modus", (string)sentFeedback["shortDescription"]);
            Assert.Equal("Graag een donkere modus voor 's avonds.", (string)sentFeedback["longDescription"]);
            Assert.Equal("HOME", (string)sentFeedback["suggestionType"]);
            WaitForMessage(app, viewModel, "Bedankt voor je feedback!");
            Assert.True(action.Completed);
        }

        // Opens a contact option's form with its form button, as the user taps it; returns the option's bubble.
        private static ViewGroup OpenForm(HostApp app, View formButton)
        {
            app.Click(formButton);
            var bubble = (ViewGroup)formButton.Parent;
            var content = bubble.FindViewById<LinearDropdownLayout>(Id.content);
            app.RunUntil(() => content.State == LinearDropdownState.Expanded, "the form open");
            return bubble;
        }

        // Opens the subject spinner and taps the row that shows the subject; the closed spinner then shows that subject.
        private static void PickSubject(HostApp app, AppCompatSpinner spinner, string subject)
        {
            app.Click(spinner);
            spinner.SetSelection(Enumerable.Range(0, spinner.Count).Single(i => spinner.Adapter.GetDropDownView(i, null, spinner).FindViewById<TextView>(Id.drop_down_view).Text == subject));
            app.Settle();
            Assert.Equal(subject, spinner.GetChildAt(spinner.SelectedItemPosition).FindViewById<TextView>(Id.spinner_view).Text);
        }

        private static List<View> FormButtons(SupportView support)
            => HostApp.ViewsOf<View>(support).Where(v => v.Id == Id.formButton).ToList();

        private static List<JsonNode> Sent(HostApp app, string list)
            => (app.Store.Root[list] as JsonArray)?.ToList() ?? new List<JsonNode>();

        private static SupportAction WaitForForm(HostApp app, SupportViewModel viewModel)
        {
            app.RunUntil(() => viewModel.ConversationItems.LastOrDefault() is SupportAction action && !action.IsDummy && action.State == SupportState.Normal, "the form");
            return (SupportAction)viewModel.ConversationItems.Last();
        }

        private static void WaitForMessage(HostApp app, SupportViewModel viewModel, string text)
        {
            app.RunUntil(() => viewModel.ConversationItems.OfType<SupportMessage>().Any(m => m.MessageText == text), text);
        }

        private static void WaitForOptions(HostApp app, SupportView support, params string[] texts)
        {
            app.RunUntil(() => Options(support).Select(b => b.Text).SequenceEqual(texts), "the reply buttons " + string.Join(", ", texts));
        }

        private static List<BaseDefaultButton> Options(Android.App.Activity support)
            => HostApp.ViewsOf<BaseDefaultButton>(support).Where(b => b.Id == Id.OptionButton).ToList();
    }
}
