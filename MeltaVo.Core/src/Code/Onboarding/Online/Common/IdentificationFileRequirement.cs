/*
 * Describes one required identification file type: its accepted MIME types and its minimum and
 * maximum size.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public partial class IdentificationFileRequirement
{
    public IdentificationFileType IdentificationFileType { get; set; }

    public List<string> AllowedMimeTypes { get; set; }

    public long MinSize { get; set; }

    public long MaxSize { get; set; }
}
