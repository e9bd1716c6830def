/*
 * Holds one annual statement's document id, fiscal year and Base64 document string, together with
 * the header text, image resource names and colours a list item shows for it. The text service is
 * resolved from the container when the object is constructed, so the container must be ready
 * before any instance is created.
 */
using System.Drawing;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Finances.Common
{
    public class AnnualStatement
    {
        private readonly ITextService _textService;

        public long DocumentId { get; set; }
        public int FiscalYear { get; set; }

        public AnnualStatement()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        /// <summary>
        /// Formatted header message, one space, then the year number; it is recomputed on each
        /// read, so a later FiscalYear change shows up.
        /// </summary>
        public string HeaderText => $"{_textService.Format(Messages.Messages.annual_statement_header_text, TextType.Default)} {FiscalYear}";
        public string DocumentAsBase64String { get; set; }
        public string ImageResourceDocument => "docs_folder";
        public string ImageResourceDownload => "docs_document_preview";
        public string ImageResourceShare => "basic_share";

        public Color ListItemTintColor => new OpcoOverrideColor(ColorSets.TitleText, ColorSets.TitleText, OpcoColors.PrinoraColors.Grey80);
        public Color ImageButtonColorIdle => new OpcoOverrideColor(OpcoColors.SolneriaColors.UISecondaryTint60, OpcoColors.RalrenorColors.UIGrey50, OpcoColors.PrinoraColors.Grey40);
        public Color ImageButtonColorPressed => Color.Transparent;
    }
}
