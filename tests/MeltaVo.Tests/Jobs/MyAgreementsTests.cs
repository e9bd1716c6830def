using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsOverview;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsPreview;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class MyAgreementsTests
    {
        // Job: my agreements (issue 14). The overview lists the document groups (one document directly
        // in its group, one in a sub-group); downloading a document opens its PDF in the preview.
        [Fact]
        public async Task DocumentGroupsListAndDocumentOpensAsPdf()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("jan.jansen", "Welkom123!");
            await app.Resolve<ICustomNavigationService>().Navigate<MyAgreementsSubViewModel>();
            var overview = Assert.IsType<MyAgreementsSubViewModel>(app.Presenter.CurrentViewModel);
            await overview.GetDocumentsTaskNotCompleted.Task;

            var groups = overview.DocumentsSearchResult.DocumentGroups;
            Assert.Equal(new[] { "CONTRACTS", "REGULATIONS" }, groups.Select(g => g.DocumentGroupType));
            Assert.Equal(9101, Assert.Single(groups[0].UserDocuments).DocumentId);
            var rules = Assert.Single(Assert.Single(groups[1].SubGroups).UserDocuments);
            Assert.False(overview.EmptyViewEnabled);

            await overview.DownloadDocumentAsyncCommand.ExecuteAsync(rules);
            await overview.DownloadTask.Task;
            var preview = Assert.IsType<MyAgreementsPreviewViewModel>(app.Presenter.CurrentViewModel);
            Assert.StartsWith("%PDF", File.ReadAllText(preview.AttachmentFilePath));
        }
    }
}
