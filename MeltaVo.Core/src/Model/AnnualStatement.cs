/*
 * Holds a document id and fiscal year, and builds a header by putting the year after localized
 * text from a text service that is resolved once at construction.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model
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

        public string HeaderText => string.Format("{0} {1}", _textService.Get("annual.statement.header.text"), FiscalYear);
    }
}
