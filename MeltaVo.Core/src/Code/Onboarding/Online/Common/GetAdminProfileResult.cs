/*
 * Returns a profile together with the list of fields the user may edit.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public partial class GetAdminProfileResult
{
    public AdminProfile Profile { get; set; }

    public List<AdminProfileFieldName> EditableFields { get; set; }
}
