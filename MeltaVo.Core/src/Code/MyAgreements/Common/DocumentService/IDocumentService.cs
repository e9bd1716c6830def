/*
 * Declares document search, document data and external link lookups; every callback defaults to
 * null, so callers may pass none. GetDocumentDataAsync also takes a document group type as a plain
 * string.
 */
using MeltaVo.Core.Services;
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.MyAgreements.Common.DocumentService
{
    public interface IDocumentService
    {
        Task SearchDocumentsAsync(Func<DocumentsSearchResult, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);

        Task GetDocumentDataAsync(UserDocument userDocument, string documentGroupType, Func<UserDocumentData, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);

        Task GetExternalLinkUrlAsync(string identifier, Func<string, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
    }
}
