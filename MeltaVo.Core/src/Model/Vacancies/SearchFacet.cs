 /*
  * Refine-search facet that holds its selectable values along with an expanded flag. Its computed
  * properties pick the localized more or less button text and decide whether the facet has enough
  * values to need expanding. The text service is resolved in the constructor.
  */
 using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Vacancies
{
    public class SearchFacet
    {
        private ITextService textService;

        public string Code { get; set; }
        public string Label { get; set; }
        public List<SearchFacetValue> Values = new List<SearchFacetValue>();
        public const int DefaultVisibleValues = 5;
        public Type SearchFacetType;
        public bool Expanded { get; set; }
        public string ExpandText
        {
            get
            {
                if (Expanded)
                {
                    // When Expanded is true the button offers fewer options, and when it is false
                    // it offers extra ones.
                    return textService.Format(MeltaVo.Core.Messages.Messages.vacancies_refinedsearch_lessoptions_button_text_action, TextType.Default);
                }
                else
                    return textService.Format(MeltaVo.Core.Messages.Messages.vacancies_refinedsearch_extraoptions_button_text_action, TextType.Default);
            }
        }
        public bool Expandable
        {
            // With six values this is true and with five it is false; a null Values list makes the
            // lifted comparison false.
            get => Values?.Count > DefaultVisibleValues;
        }
        public SearchFacet()
        {
            textService = DependencyUtils.Resolve<ITextService>();
        }
    }
}
