/*
 * Converts vacancy REST responses into the app's vacancy model objects, turns a few model objects
 * back into request JSON, and maps vacancy items to and from saved-vacancy database entities. The
 * list builders share one pattern: a null input list gives an empty list, not null, and each
 * element is handed to a single-item builder whose null result is skipped. A vacancy item is built
 * top-down: CreateVacancyItem calls the facet, metadata, content-block, contact and application
 * builders, and content blocks in turn call CreateContentItems. The entity mappers store a whole
 * VacancyItem as serialized JSON beside a few copied columns, and rebuild it by deserializing that
 * JSON.
 */
using System;
using System.Collections.Generic;
using MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services.Rest.Model.Vacancy;
using MeltaVo.Core.Services.Rest.Requests.Vacancy;
using MeltaVo.Core.Services.Rest.Responses.Vacancy;
using MeltaVo.Core.Utils;
using JobApplicationJson = MeltaVo.Core.Services.Rest.Model.Vacancy.JobApplicationJson;
using SearchFacetJson = MeltaVo.Core.Services.Rest.Model.Vacancy.SearchFacetJson;
using SearchFacetValueJson = MeltaVo.Core.Services.Rest.Model.Vacancy.SearchFacetValueJson;
using VacancyItemJson = MeltaVo.Core.Services.Rest.Model.Vacancy.VacancyItemJson;
using VacancyContactPersonJson = MeltaVo.Core.Services.Rest.Model.Vacancy.VacancyContactPersonJson;
using FacetSearchValuesJson = MeltaVo.Core.Services.Rest.Model.Vacancy.FacetSearchValuesJson;
using MvvmCross;
using MvvmCross.Base;

namespace MeltaVo.Core.Code.Vacancies.Common.VacanciesService
{
    public static class VacancyMapper
    {
            
        /// <summary>
        /// Builds a fresh search from a converted query URL, so From is fixed at 0 and the result
        /// always starts on the first page, whatever offset the URL held. The page size comes from
        /// the caller because the response carries none.
        /// </summary>
        public static VacancySearch CreateVacancySearch(ConvertQueryUrlResponse response, int defaultSearchSize)
        {
            var search = new VacancySearch
            {
                City = response.city,
                FacetValues = CreateFacetValues(response.facetValues),
                From = 0,
                MaxHours = response.maxHours,
                MinHours = response.minHours,
                Radius = response.radius,
                Text = response.text,
                Size = defaultSearchSize
            };

            return search;
        }
        
        /// <summary>
        /// The type string falls back to PersonalizedVacancyType.Unknown when passed to
        /// ToEnumFromDescription. Items are appended to the section's own Items list rather than
        /// assigned, so that list must already exist on a new PersonalizedVacancySection.
        /// </summary>
        public static PersonalizedVacancySection CreatePersonalizedVacancyResult(VacancyPersonalizedResponse response)
        {
            var list = new PersonalizedVacancySection()
            {
                HasMore = response.hasMore,
                Label = response.label,
                PersonalizedVacancyType = response.personalizedVacancyType.ToEnumFromDescription(PersonalizedVacancyType.Unknown)
            };

            var items = CreateVacancyItems(response.items);
            if (items != null)
            {
                list.Items.AddRange(items);
            }

            return list;
        }

        /// <summary>
        /// Turns each dictionary entry into one tag pair, key as tagName and value as tagValue.
        /// Output order follows the dictionary's enumeration order. A null dictionary gives an
        /// empty list, so callers can always send a list.
        /// </summary>
        public static List<VacancyTagJson> CreateVacancyTagsJson(Dictionary<string, string>? utmTags)
        {
            var list = new List<VacancyTagJson>();
            if (utmTags is null)
            {
                return list;
            }

            foreach (var tag in utmTags)
            {
                var tagJson = new VacancyTagJson()
                {
                    tagName = tag.Key,
                    tagValue = tag.Value
                };
                list.Add(tagJson);
            }

            return list;
        }

        /// <summary>
        /// Reverse of CreateFacetValues, turning model facet selections back into request JSON.
        /// Null elements are dropped because CreateFacetSearchValueJson returns null for them, so
        /// two entries plus one null give a list of two.
        /// </summary>
        public static List<FacetSearchValuesJson> CreateFacetSearchValuesJson(List<FacetSearchValues> values)
        {
            var list = new List<FacetSearchValuesJson>();
            if (values is null)
            {
                return list;
            }

            foreach (var value in values)
            {
                var json = CreateFacetSearchValueJson(value);
                if (json is null)
                {
                    continue;
                }

                list.Add(json);
            }
            
            return list;
        }

        /// <summary>
        /// Unlike the apply-options and can-apply builders below, a null response gives null here
        /// rather than a default object, so callers must check the result.
        /// </summary>
        public static VacancyApplyInfo? CreateVacancyApplyInfo(VacancyApplyUrlResponse input)
        {
            if (input is null)
            {
                return null;
            }

            return new VacancyApplyInfo()
            {
                VacancyApplyUrl = input.applyUrl,
                ReturnToVacancyDetailUrls = input.returnDetailUrls,
                ReturnToVacanciesOverviewUrls = input.returnOverviewUrls,
                OpenOtherVacancyDetailUrlPattern = input.openOtherVacancyDetailUrlPattern
            };
        }

        /// <summary>
        /// A null response gives a VacancyApplyOptions with its default property values, so callers
        /// never get null.
        /// </summary>
        public static VacancyApplyOptions CreateVacancyApplyOptions(VacancyApplyOptionsResponse? input)
        {
            if (input is null)
            {
                return new VacancyApplyOptions();
            }

            return new VacancyApplyOptions()
            {
                AppliedOn = input.appliedOn,
                CanApplyDirectly = input.canApplyDirectly,
                HasApplied = input.hasApplied
            };
        }

        /// <summary>
        /// A null response is treated as "cannot apply". The same CanNotApply value is passed to
        /// ToEnumFromDescription as the default for the result string.
        /// </summary>
        public static VacancyCanApply CreateVacancyCanApply(VacancyCanApplyResponse? input)
        {
            if (input is null)
            {
                return new VacancyCanApply()
                {
                    CanApplyResult = CanApplyResultType.CanNotApply
                };
            }

            return new VacancyCanApply()
            {
                CanApplyResult = input.canApplyResult.ToEnumFromDescription(CanApplyResultType.CanNotApply),
                Email = input.email,
                PhoneNumber = input.phoneNumber,
                PreviousMotivations = CreateJobApplications(input.previousMotivations)
            };
        }

        /// <summary>
        /// Each JSON entry becomes one JobApplication, with appliedOn passed through the
        /// constructor. Its VacancyItem is null when the entry carries no vacancy, because
        /// CreateVacancyItem returns null for null input.
        /// </summary>
        public static List<JobApplication> CreateJobApplications(List<JobApplicationJson>? input)
        {
            var list = new List<JobApplication>();
            if (input is null)
            {
                return list;
            }

            foreach (var json in input)
            {
                var application = new JobApplication(json.appliedOn)
                {
                    Motivation = json.motivation,
                    Title = json.title,
                    VacancyItem = CreateVacancyItem(json.vacancyItem)
                };

                list.Add(application);
            }

            return list;
        }

        /// <summary>
        /// Null facet entries are skipped through CreateSearchFacet's null result, so the output
        /// holds only real facets, in input order.
        /// </summary>
        public static List<SearchFacet> CreateSearchFacets(List<SearchFacetJson> facetJsons)
        {
            List<SearchFacet> facets = new List<SearchFacet>();
            if (facetJsons is null)
            {
                return facets;
            }

            foreach (var json in facetJsons)
            {
                var facet = CreateSearchFacet(json);
                if (facet is null)
                {
                    continue;
                }

                facets.Add(facet);
            }

            return facets;
        }

        /// <summary>
        /// Null entries are dropped and the rest keep their order, so five JSON items with one null
        /// give four VacancyItems. A null list gives an empty list, which is why callers such as
        /// CreatePersonalizedVacancyResult get no null from here.
        /// </summary>
        public static List<VacancyItem> CreateVacancyItems(List<VacancyItemJson> vacancyJsons)
        {
            var vacancies = new List<VacancyItem>();
            if (vacancyJsons is null)
            {
                return vacancies;
            }

            foreach (var vacancyJson in vacancyJsons)
            {
                var vacancyItem = CreateVacancyItem(vacancyJson);
                if (vacancyItem is null)
                {
                    continue;
                }

                vacancies.Add(vacancyItem);
            }

            return vacancies;
        }

        /// <summary>
        /// The list-valued properties (FacetValues, MetadataItems, ContentBlocks) are never null on
        /// the result, because their builders return empty lists for null input. ContactContent and
        /// ApplicationContent can still be null.
        /// </summary>
        public static VacancyItem? CreateVacancyItem(VacancyItemJson? itemJson)
        {
            if (itemJson is null)
            {
                return null;
            }

            var vacancyItem = new VacancyItem
            {
                Id = itemJson.id,
                Title = itemJson.title,
                Date = itemJson.date,
                Saved = itemJson.saved,
                Expired = itemJson.expired,
                FacetValues = CreateFacetValues(itemJson.facetValues),
                MetadataItems = CreateMetadataItems(itemJson.metadataItems),
                ContentBlocks = CreateContentBlocks(itemJson.contentBlocks),
                ContactContent = CreateContactContent(itemJson.contactContent),
                ApplicationContent = CreateApplicationContent(itemJson.applicationContent)
            };
            return vacancyItem;
        }

        /// <summary>
        /// Returns null when the vacancy has no contact section. ContactPerson can be null on its
        /// own when the section has no person.
        /// </summary>
        public static ContactVacancyContent? CreateContactContent(ContactVacancyContentJson input)
        {
            if (input is null)
            {
                return null;
            }

            var content = new ContactVacancyContent
            {
                ContactPerson = CreateVacancyContactPerson(input.contactPerson),
                Description = input.description,
                Title = input.title
            };

            return content;
        }

        /// <summary>
        /// Returns null when the vacancy has no application section.
        /// </summary>
        public static ApplicationVacancyContent? CreateApplicationContent(ApplicationVacancyContentJson input)
        {
            if (input is null)
            {
                return null;
            }

            var content = new ApplicationVacancyContent
            {
                Description = input.description,
                Title = input.title
            };

            return content;
        }

        /// <summary>
        /// Each block is kept even when it has no items. Its ContentItems list is filtered by
        /// CreateContentItems, so a block can end up with an empty item list.
        /// </summary>
        public static List<VacancyContent> CreateContentBlocks(List<VacancyContentJson>? input)
        {
            var list = new List<VacancyContent>();
            if (input is null)
            {
                return list;
            }

            foreach (var json in input)
            {
                var content = new VacancyContent
                {
                    ContainsHtml = json.containsHtml,
                    ContentItems = CreateContentItems(json.contentItems),
                    ImageUrl = json.imageUrl,
                    Description = json.description,
                    Title = json.title
                };

                list.Add(content);
            }

            return list;
        }

        /// <summary>
        /// Items whose type string does not map to a known VacancyContentItemType are left out, not
        /// kept as Unknown. For example, types "a known type", "unrecognized", "a known type" give
        /// two items.
        /// </summary>
        public static List<VacancyContentItem> CreateContentItems(List<VacancyContentItemJson>? input)
        {
            var list = new List<VacancyContentItem>();
            if (input is null)
            {
                return list;
            }

            foreach (var itemJson in input)
            {
                var item = new VacancyContentItem()
                {
                    ImageUrl = itemJson.imageUrl,
                    Description = itemJson.description,
                    Type = itemJson.type.ToEnumFromDescription(VacancyContentItemType.Unknown)
                };
                // Unknown is both the fallback for unrecognized strings and the marker for
                // dropping the item, so a type whose description maps to Unknown is also dropped.
                if (item.Type != VacancyContentItemType.Unknown)
                {
                    list.Add(item);
                }
            }

            return list;
        }
        
        /// <summary>
        /// Same filter as CreateContentItems: metadata entries whose type ends up as
        /// VacancyMetadataItemType.Unknown are omitted from the list.
        /// </summary>
        public static List<VacancyMetadataItem> CreateMetadataItems(List<VacancyMetadataItemJson>? input)
        {
            var list = new List<VacancyMetadataItem>();
            if (input is null)
            {
                return list;
            }

            foreach (var itemJson in input)
            {
                var item = new VacancyMetadataItem()
                {
                    Description = itemJson.description,
                    Type = itemJson.type.ToEnumFromDescription(VacancyMetadataItemType.Unknown)
                };
                if (item.Type != VacancyMetadataItemType.Unknown)
                {
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Copies each facet code with its value-code list. No element is skipped and the
        /// ValueCodes list is assigned as it stands, unlike the null-filtering builders above.
        /// </summary>
        public static List<FacetSearchValues> CreateFacetValues(List<FacetSearchValuesJson>? input)
        {
            var list = new List<FacetSearchValues>();
            if (input is null)
            {
                return list;
            }

            foreach (var itemJson in input)
            {
                var item = new FacetSearchValues
                {
                    FacetCode = itemJson.facetCode,
                    ValueCodes = itemJson.valueCodes
                };
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Id and Saved are copied into their own columns, and the whole item, Saved included, is
        /// also stored as JSON in VacancyItemJson. The timestamp is supplied by the caller rather
        /// than taken from the item.
        /// </summary>
        public static SavedVacancyEntity? MapVacancyItemToSavedVacancyEntity(VacancyItem? vacancyItem, long timestamp, IMvxJsonConverter jsonConverter)
        {
            if (vacancyItem is null)
            {
                return null;
            }

            var dbEntity = new SavedVacancyEntity
            {
                VacancyIdentifier = vacancyItem.Id,
                Saved = vacancyItem.Saved,
                TimeStamp = timestamp,
                VacancyItemJson = jsonConverter.SerializeObject(vacancyItem)
            };

            return dbEntity;
        }

        /// <summary>
        /// Moves a temporary entity into the permanent table by copying all four fields. The stored
        /// JSON is passed on as it is, without deserializing or serializing it again.
        /// </summary>
        public static SavedVacancyEntity? MapTemporarySavedVacancyEntityToSavedVacancyEntity(TemporarySavedVacancyEntity? temporarySavedVacancyEntity)
        {
            if (temporarySavedVacancyEntity is null)
            {
                return null;
            }

            var dbEntity = new SavedVacancyEntity
            {
                VacancyIdentifier = temporarySavedVacancyEntity.VacancyIdentifier,
                VacancyItemJson = temporarySavedVacancyEntity.VacancyItemJson,
                Saved = temporarySavedVacancyEntity.Saved,
                TimeStamp = temporarySavedVacancyEntity.TimeStamp
            };

            return dbEntity;
        }

        /// <summary>
        /// Same mapping as MapVacancyItemToSavedVacancyEntity, but it produces a
        /// TemporarySavedVacancyEntity.
        /// </summary>
        public static TemporarySavedVacancyEntity? MapVacancyItemToTemporarySavedVacancyEntity(VacancyItem? vacancyItem, long timestamp, IMvxJsonConverter jsonConverter)
        {
            if (vacancyItem is null)
            {
                return null;
            }

            var dbEntity = new TemporarySavedVacancyEntity
            {
                VacancyIdentifier = vacancyItem.Id,
                Saved = vacancyItem.Saved,
                TimeStamp = timestamp,
                VacancyItemJson = jsonConverter.SerializeObject(vacancyItem)
            };

            return dbEntity;
        }

        /// <summary>
        /// Rebuilds the item from its stored JSON, then overwrites Saved with the entity's column.
        /// The column therefore wins: an item serialized with Saved true but whose row now holds
        /// false comes back with Saved false.
        /// </summary>
        public static VacancyItem? MapSavedVacancyEntityToVacancyItem(SavedVacancyEntity? savedVacancyEntity, IMvxJsonConverter jsonConverter)
        {
            if (savedVacancyEntity is null)
            {
                return null;
            }

            var vacancyItem = jsonConverter.DeserializeObject<VacancyItem>(savedVacancyEntity.VacancyItemJson);
            vacancyItem.Saved = savedVacancyEntity.Saved;

            return vacancyItem;
        }
        
        /// <summary>
        /// Returns null for a null element so CreateFacetSearchValuesJson can skip it.
        /// </summary>
        private static FacetSearchValuesJson? CreateFacetSearchValueJson(FacetSearchValues input)
        {
            if (input is null)
            {
                return null;
            }

            var json = new FacetSearchValuesJson
            {
                facetCode = input.FacetCode,
                valueCodes = input.ValueCodes
            };

            return json;
        }

        /// <summary>
        /// The nested values go through CreateSearchFacetValues, which drops null entries.
        /// </summary>
        private static SearchFacet? CreateSearchFacet(SearchFacetJson json)
        {
            if (json is null)
            {
                return null;
            }

            var facet = new SearchFacet
            {
                Code = json.code,
                Label = json.label,
                Values = CreateSearchFacetValues(json.values)
            };

            return facet;
        }

        /// <summary>
        /// Null entries are filtered here before calling CreateSearchFacetValue. As a result, that
        /// method's null return is never added to the list.
        /// </summary>
        private static List<SearchFacetValue> CreateSearchFacetValues(List<SearchFacetValueJson> facetValueJsons)
        {
            var values = new List<SearchFacetValue>();
            if (facetValueJsons is null)
            {
                return values;
            }

            foreach (var json in facetValueJsons)
            {
                if (json is null)
                {
                    continue;
                }

                values.Add(CreateSearchFacetValue(json));
            }

            return values;
        }

        /// <summary>
        /// The JSON label is stored in the model's Value property, while code maps to Code.
        /// </summary>
        private static SearchFacetValue? CreateSearchFacetValue(SearchFacetValueJson json)
        {
            if (json is null)
            {
                return null;
            }

            var value = new SearchFacetValue
            {
                Code = json.code,
                Value = json.label
            };

            return value;
        }
        
        /// <summary>
        /// Returns null when the contact section names no person, which leaves
        /// ContactVacancyContent.ContactPerson null.
        /// </summary>
        private static VacancyContactPerson? CreateVacancyContactPerson(VacancyContactPersonJson? contactJson)
        {
            if (contactJson is null)
            {
                return null;
            }
            
            return new VacancyContactPerson
            {
                Name = contactJson.name,
                Email = contactJson.email,
                PhoneNumber = contactJson.phoneNumber,
                Function = contactJson.function,
                ImageUrl = contactJson.imageUrl
            };
        }

    }
}
