/*
 * Model of one listed document: DocumentMapper sets its id, name and optional creation date. Its
 * icon names and colors are constants or per-brand overrides for its list row.
 */
using System;

namespace MeltaVo.Core.Code.MyAgreements.Common
{
    using System.Drawing;
    using MileFen.Core.Common.Models;
    using MileFen.Core.Resources.ColorSets;
    using static MileFen.Core.Resources.OpcoColors;

    public class UserDocument
    {
        public long DocumentId { get; set; }

        public string DocumentName { get; set; }

        /// <summary>
        /// Null when the response gave no creation date.
        /// </summary>
        public DateTime? CreationDate { get; set; }

        /// <summary>
        /// DocumentMapper does not set this; it stays null until other code assigns it.
        /// </summary>
        public UserDocumentData UserDocumentData { get; set; }

        public string ImageResourceDocument => "docs_document";

        public string ImageResourceDownload => "docs_document_preview";

        public string ImageResourceShare => "basic_share";

        public Color ListItemTintColor => ColorSets.TitleText;

        public Color ImageButtonColorIdle => new OpcoOverrideColor(
                                                  SolneriaColors.UISecondaryTint60,
                                                  RalrenorColors.UIGrey50,
                                                  PrinoraColors.Grey40);
        
        /// <summary>
        /// The pressed state shows no tint.
        /// </summary>
        public Color ImageButtonColorPressed => Color.Transparent;

    }
}
