using System.IO;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Code.MyAgreements.MyAgreementsOverview;
using MeltaVo.Droid.Code.MyAgreements.MyAgreementsPreview;
using MeltaVo.Tests.Support;
using static MeltaVo.Tests.Support.HostApp;
using Microsoft.Maui;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Headers;
using Xunit;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class MoneyAgreementsTests
    {
        // Job: my agreements (view, download and share documents, external links). The flyout's
        // agreements item lists the user's documents by group (a group with a document and a group with both a
        // document and a sub-group's document, each block under the group's title) and the external links; a
        // document's download button opens its PDF in the preview under its name, its share button shares the file;
        // an external link opens the URL the backend hands out for it.
        [Fact]
        public void DocumentsOpenShareAndExternalLink()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var logged = DeviceLog.Entries.Count;
            app.OpenFlyoutItem("myagreementsoverview_menu_item_title");

            var overview = app.WaitForFragment<MyAgreementsFragment>().View;
            var groups = overview.FindViewById<ViewGroup>(R.Id.myAgreementsOverviewFragmentScrollContainer);
            System.Collections.Generic.List<View> documents = null;
            app.RunUntil(() => (documents = Rows(groups)).Count == 3, "the documents");
            Assert.Equal(new[] { "Arbeidsovereenkomst", "Gedragscode", "Huisregels" }, documents.Select(d => d.FindViewById<BodyMTextField>(R.Id.MyAgreementsDocumentName).Text));

            app.Click(documents[2].FindViewById<ImageButton>(R.Id.DownloadImageButton));
            var preview = app.WaitFor<MyAgreementsPreviewActivity>();
            app.RunUntil(() => !string.IsNullOrEmpty(preview.AttachmentFilePath), "the PDF");
            Assert.StartsWith("%PDF", File.ReadAllText(preview.AttachmentFilePath));
            Assert.Equal("Huisregels", preview.FindViewById<Header>(R.Id.MyAgreementPreviewHeader).NavigationBarTitle);
            app.Click(preview.FindViewById<Header>(R.Id.MyAgreementPreviewHeader).NavigationLeftImageButton as View);
            app.RunUntil(() => preview.IsFinishing, "the preview to close");

            app.Click(documents[0].FindViewById<ImageButton>(R.Id.ShareImageButton));
            app.RunUntil(() => DeviceLog.Entries.Skip(logged).Any(e => e.StartsWith("Share: file")), "the shared document");

            var links = app.RowsOf(overview, R.Id.myAgreementsOverviewFragmentExternalLinksListView, 1);
            app.Click(links[0].FindViewById(R.Id.NavigationalListItem));
            app.RunUntil(() => DeviceLog.Entries.Skip(logged).Any(e => e.StartsWith("Browser: open https://example.org/personeelsgids")), "the external link");
        }

        /// <summary>The document rows of every list the overview built for its groups.</summary>
        private static System.Collections.Generic.List<View> Rows(ViewGroup root) =>
            Descendants(root).OfType<RecyclerView>().SelectMany(l => l.ViewHolders.Select(h => h.ItemView)).ToList();

    }
}
