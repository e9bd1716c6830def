using System.Collections.Generic;
using System.Linq;
using Android.Views;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Source.Views.Support;
using MeltaVo.Tests.Support;
using MileFen.Core.Models.Molecules.FlyoutMenus;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using Xunit;
using Id = MeltaVo.Droid.Resource.Id;

namespace MeltaVo.Tests.Host
{
    // Support (issue 12) from the app's start: the flyout's support item opens the help and feedback chat.
    [Collection(AppCollection.Name)]
    public class SettingsSupportTests
    {
        // Help chat, questions: the chat opens with its question and the reply buttons; a reply is answered and
        // offers the next replies.
        [Fact]
        public void SupportChatAnswersQuestions()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var main = app.WaitFor<MainActivity>();
            var item = ((MainViewModel)main.ViewModel).FlyoutMenuItems.OfType<NavigationItem>().Single(i => i.LeftImageResource == "basic_help");
            app.Await(item.ClickCommand.ExecuteAsync());
            var support = app.WaitFor<SupportView>();
            var viewModel = (SupportViewModel)support.ViewModel;
            WaitForOptions(app, support, "mijn loon", "neem contact op", "meld een fout", "geef feedback");
            Assert.Contains(viewModel.ConversationItems.OfType<SupportMessage>(), m => m.MessageText == "Waar kunnen we je mee helpen?");

            app.Click(Options(support).Single(b => b.Text == "mijn loon"));
            app.RunUntil(() => viewModel.ConversationItems.OfType<SupportMessage>().Any(m => m.MessageText == "Je loon wordt elke vrijdag uitbetaald."), "the answer");
            WaitForOptions(app, support, "dank je", "neem contact op");
        }

        private static void WaitForOptions(HostApp app, SupportView support, params string[] texts)
        {
            app.RunUntil(() => Options(support).Select(b => b.Text).SequenceEqual(texts), "the reply buttons " + string.Join(", ", texts));
        }

        private static List<BaseDefaultButton> Options(Android.App.Activity support)
            => HostApp.ViewsOf<BaseDefaultButton>(support).Where(b => b.Id == Id.OptionButton).ToList();
    }
}
