/*
 * Fetches document lists, document contents and external link URLs from the mobile API and turns
 * the JSON responses into app models. Each DocumentService method builds a request and posts it to
 * a fixed resource path. On Success it hands the mapped data to onSuccess; on any other status it
 * hands that status to onFailure, and either callback may be null. DocumentMapper copies the JSON
 * tree into model objects and turns null lists into empty ones. A search request also carries a
 * language code taken from the app's current language.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.MyAgreements.Common;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Documents;
using MeltaVo.Core.Services.Rest.Responses.Documents;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.MyAgreements.Common.DocumentService
{
    /// <summary>
    /// Stateless conversion from response DTOs to models; every list it builds is new, and a null
    /// input list gives an empty list.
    /// </summary>
    public static class DocumentMapper
    {
        public static DocumentsSearchResult CreateDocumentsSearchResult(DocumentsSearchResponse response)
        {
            DocumentsSearchResult result = new DocumentsSearchResult();

            // A null response gives a new result without setting the group and link lists, so
            // callers still get an object rather than null.
            if (response == null)
            {
                return result;
            }

            result.DocumentGroups = CreateDocumentGroups(response.documentGroups);
            result.ExternalLinks = CreateExternalLinks(response.externalLinks);

            return result;
        }

        /// <summary>
        /// Copies the base64 data as it is and fills in defaults for missing metadata. With
        /// fileName empty and documentName "Contract" the file name becomes "Contract.pdf"; with
        /// both empty it becomes "document.pdf".
        /// </summary>
        public static UserDocumentData CreateUserDocumentData(UserDocumentDataJson input, string documentName)
        {
            UserDocumentData result = new UserDocumentData();

            if (input == null)
            {
                return result;
            }

            result.DocumentAsBase64String = input.data;
            // A missing file type falls back to the PDF MIME type, so UserDocumentData.FileType
            // then reports Pdf.
            result.MimeType = string.IsNullOrEmpty(input.fileType) ? "application/pdf" : input.fileType;

            if (string.IsNullOrEmpty(documentName))
            {
                documentName = "document";
            }

            result.FileName = string.IsNullOrEmpty(input.fileName) ? $"{documentName}.pdf" : input.fileName;

            return result;
        }

        private static List<DocumentGroup> CreateDocumentGroups(List<DocumentGroupJson> input)
        {
            var result = new List<DocumentGroup>();

            if (input == null)
            {
                return result;
            }

            foreach (var item in input)
            {
                result.Add(CreateDocumentGroup(item));
            }

            return result;
        }

        /// <summary>
        /// Maps one group with its sub groups and documents, each kept in server order, and copies
        /// documentGroupType as a plain string.
        /// </summary>
        private static DocumentGroup CreateDocumentGroup(DocumentGroupJson input)
        {
            var result = new DocumentGroup
            {
                SubGroups = CreateSubGroups(input.subGroups), 
                Title = input.title, 
                UserDocuments = CreateUserDocuments(input.userDocuments),
                DocumentGroupType = input.documentGroupType
            };

            return result;
        }

        private static List<SubDocumentGroup> CreateSubGroups(List<SubDocumentGroupJson> input)
        {
            var result = new List<SubDocumentGroup>();

            if (input == null)
            {
                return result;
            }

            foreach (var item in input)
            {
                result.Add(CreateSubDocumentGroup(item));
            }

            return result;
        }

        private static SubDocumentGroup CreateSubDocumentGroup(SubDocumentGroupJson input)
        {
            return new SubDocumentGroup { Title = input.title, UserDocuments = CreateUserDocuments(input.userDocuments) };
        }

        private static List<UserDocument> CreateUserDocuments(List<UserDocumentJson> input)
        {
            var result = new List<UserDocument>();

            if (input == null)
            {
                return result;
            }

            foreach (var item in input)
            {
                result.Add(CreateUserDocument(item));
            }

            return result;
        }

        /// <summary>
        /// Only id, name and date are copied; UserDocumentData stays unset here.
        /// </summary>
        private static UserDocument CreateUserDocument(UserDocumentJson input)
        {
            return new UserDocument { CreationDate = input.creationDate, DocumentId = input.documentId, DocumentName = input.documentName };
        }

        private static List<ExternalLink> CreateExternalLinks(List<ExternalLinkJson> input)
        {
            var result = new List<ExternalLink>();

            if (input == null)
            {
                return result;
            }

            foreach (var item in input)
            {
                result.Add(CreateExternalLink(item));
            }

            return result;
        }

        private static ExternalLink CreateExternalLink(ExternalLinkJson input)
        {
            return new ExternalLink { Identifier = input.identifier, Name = input.name };
        }
    }

    /// <summary>
    /// Posts document requests through IMobileApiService and reports results only through the
    /// callbacks, not through return values.
    /// </summary>
    public class DocumentService : IDocumentService
    {
        /// <summary>
        /// Resource paths that are posted to, relative to the mobile API.
        /// </summary>
        private const string _searchDocumentResource = "documents/search";
        private const string _getExternalInkUrlResource = "documents/externalLinkUrl";
        private const string _getUserDocumentDataResource = "documents/userDocumentData";
        private readonly IMobileApiService _mobileApiService;
        private readonly ILanguageService _languageService;

        public DocumentService(IMobileApiService mobileApiService, ILanguageService languageService)
        {
            _mobileApiService = mobileApiService;
            _languageService = languageService;
        }

        /// <summary>
        /// Fails with ServiceStatus.Error, without sending a request, when the document, its name
        /// or the group type is missing; DocumentId is not checked.
        /// </summary>
        async Task IDocumentService.GetDocumentDataAsync(UserDocument userDocument, string documentGroupType, Func<UserDocumentData, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            if (string.IsNullOrEmpty(userDocument?.DocumentName) || string.IsNullOrEmpty(documentGroupType))
            {
                if (onFailure != null)
                {
                    await onFailure.Invoke(ServiceStatus.Error);
                }
                return;
            }

            var request = new GetUserDocumentDataRequest()
            {
                documentId = userDocument.DocumentId,
                documentGroupType = documentGroupType
            };
            var result = await _mobileApiService.ExecutePostAsync<GetUserDocumentDataResponse>(_getUserDocumentDataResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    // The document name is passed so the mapper can build a fallback file name
                    // when the response has none.
                    await onSuccess.Invoke(DocumentMapper.CreateUserDocumentData(result?.Data?.documentData, userDocument.DocumentName));
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure.Invoke(result.Status);
                }
            }
        }

        /// <summary>
        /// The identifier is sent as given, with no checks; onSuccess receives null when the
        /// response carries no data or URL.
        /// </summary>
        async Task IDocumentService.GetExternalLinkUrlAsync(string identifier, Func<string, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new GetExternalLinkUrlRequest() { externalLinkIdentifier = identifier };
            var result = await _mobileApiService.ExecutePostAsync<GetExternalLinkUrlResponse>(_getExternalInkUrlResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    await onSuccess.Invoke(result?.Data?.url);
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure.Invoke(result.Status);
                }
            }
        }

        async Task IDocumentService.SearchDocumentsAsync(Func<DocumentsSearchResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // The language is looked up before the request is built and sent as the string that
            // GetDescriptionFromEnumValue gives for the mapped value.
            var request = new DocumentsSearchRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<DocumentsSearchResponse>(_searchDocumentResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    // The mapper accepts a null Data and then yields an empty result.
                    await onSuccess.Invoke(DocumentMapper.CreateDocumentsSearchResult(result.Data));
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure.Invoke(result.Status);
                }
            }
        }

        /// <summary>
        /// Maps the app language to the document language. Dutch, English and Polish map one to
        /// one, and any other value falls back to Dutch.
        /// </summary>
        private async Task<DocumentLanguageType> GetLanguageTypeAsync()
        {
            LanguageType language = await _languageService.CurrentLanguageAsync();
            switch (language)
            {
                case LanguageType.Dutch:
                    return DocumentLanguageType.Dutch;

                case LanguageType.English:
                    return DocumentLanguageType.English;

                case LanguageType.Polish:
                    return DocumentLanguageType.Polish;

                default:
                    return DocumentLanguageType.Dutch;
            }
        }
    }
}
