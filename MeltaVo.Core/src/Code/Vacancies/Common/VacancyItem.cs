/*
 * Represents one vacancy, both as deserialized data and as a bindable list entry. Plain data
 * members are serialized, while the JsonIgnore display getters combine localized labels from
 * ITextService, resolved in the constructor, with the item's id, date and metadata. Only Saved and
 * Expired raise change notifications; changing other properties updates no binding. Lookup helpers
 * search the metadata list by type and the facet values by code.
 */
using System;
using System.Collections.Generic;

using MvvmCross.Base;
using MvvmCross.ViewModels;

using Newtonsoft.Json;

using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Vacancies.Common
{
    // Note: Keep this class as a MvxNotifyPropertyChanged
    //  This class can be used in both saved and not-saved lists, and the list-widgets depend on the binding mechanism of Mvx
    public class VacancyItem : MvxNotifyPropertyChanged
    {
        private const string _dateFormat = "dd MMMM yyyy";

        private readonly ITextService _textService;

        private bool _saved;
        private bool _expired;
        
        public string Id { get; set; }
        public string Title { get; set; }
        public DateTime Date { get; set; }
        public List<VacancyMetadataItem> MetadataItems { get; set; }
        public List<VacancyContent> ContentBlocks { get; set; }
        public ContactVacancyContent ContactContent { get; set; }
        public ApplicationVacancyContent ApplicationContent { get; set; }
        /// <summary>
        /// Starts as an empty list so facet lookups work on a new item; it is a public field, not a
        /// property.
        /// </summary>
        public List<FacetSearchValues> FacetValues = new List<FacetSearchValues>();

        public VacancyItem()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        [JsonIgnore]
        public string PlaceholderIconName
        {
            get
            {
                return "logo_placeholder";
            }
        }

        [JsonIgnore]
        public string FormattedIdentifier
        {
            get
            {
                // The localized label serves as a format string with the id as {0}; a null or
                // empty Id gives an empty string.
                return !string.IsNullOrEmpty(Id) ? string.Format(_textService.Format(Messages.Messages.vacancies_detail_vacancynumber_label, TextType.Label), Id) : string.Empty;
            }
        }

        [JsonIgnore]
        public string FormattedDate
        {
            get
            {
                // Formats even an unset Date, which is then DateTime.MinValue.
                return string.Format(_textService.Format(Messages.Messages.vacancies_item_date_label, TextType.Label), Date.Convert(_dateFormat));
            }
        }

        [JsonIgnore]
        public string Location
        {
            get
            {
                return GetMetadataDescription(VacancyMetadataItemType.Location);
            }
        }

        public bool Saved
        {
            get
            {
                return _saved;
            }

            set
            {
                // SetProperty stores the value and raises PropertyChanged only when it differs
                // from the current one.
                SetProperty(ref _saved, value);
            }
        }

        public bool Expired
        {
            get
            {
                return _expired;
            }

            set
            {
                SetProperty(ref _expired, value);
            }
        }

        internal string GetFacetValueByCode(string faceCode)
        {
            // Code match ignores case; Find returns the first matching facet.
            FacetSearchValues facet = FacetValues.Find(f => string.Equals(faceCode, f.FacetCode, StringComparison.InvariantCultureIgnoreCase));
            
            if (facet == null || facet.ValueCodes == null)
            {
                return null;
            }
            else
            {
                // Codes are joined with commas, e.g. codes a and b give "a,b"; an empty code list
                // gives an empty string.
                return string.Join(",", facet.ValueCodes);    
            }
        }

        public bool HasMetadata(VacancyMetadataItemType type)
        {
            // False when MetadataItems is null or holds no item of the type.
            return MetadataItems?.Find(m => m.Type == type) != null;
        }
        
        internal string GetMetadataDescription(VacancyMetadataItemType type)
        {
            // First item of that type; null when none exists or the list is null, and the item's
            // Description may itself be null.
            VacancyMetadataItem item = MetadataItems?.Find(m => m.Type == type);
            
            if (item != null)
            {
                return item.Description;
            }
            
            return null;
        }
    }
}
