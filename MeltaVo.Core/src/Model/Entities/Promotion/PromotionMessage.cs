/*
 * Stored promotion message whose title, text and button caption each exist as three separate
 * language columns. It also holds a link, a navigate action and a flag that disables hiding.
 */
using SQLite;

namespace MeltaVo.Core.Model.Entities.Promotion
{
    public class PromotionMessage
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// Supporting another language would need three more columns.
        /// </summary>
        public string TitleNL { get; set; }

        public string TitleEN { get; set; }

        public string TitlePL { get; set; }

        public string MessageTextNL { get; set; }

        public string MessageTextEN { get; set; }

        public string MessageTextPL { get; set; }

        public string ButtonTextNL { get; set; }

        public string ButtonTextEN { get; set; }

        public string ButtonTextPL { get; set; }

        public string Url { get; set; }

        public string NavigateAction { get; set; }

        public bool DisableHide { get; set; }
    }
} 
