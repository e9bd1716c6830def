/*
 * Vacancy content block with optional HTML, an image and content items. Its background and padding
 * are computed on each read, from the items and from three-way override values, and raise no
 * change notification.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class VacancyContent : BaseVacancyContent
    {
        public bool ContainsHtml { get; set; }
        public string ImageUrl { get; set; }
        public List<VacancyContentItem> ContentItems { get; set; }

        /// <summary>
        /// Override background only when at least one item is an image; a null or image-free item
        /// list gives transparent.
        /// </summary>
        public Color BackgroundColor => _containsImageTypeContent ? new OpcoOverrideColor(ColorSets.Background, ColorSets.Background, PrinoraColors.UIWhite) : Color.Transparent;

        public float PaddingTop => new OpcoOverrideDimension(20, 10, 20);
        public float PaddingBottom => new OpcoOverrideDimension(0, 20, 0);

        private bool _containsImageTypeContent => ContentItems?.Any(item => item.Type == VacancyContentItemType.Image) == true;
    }
}
