/*
 * Contact email and phone number, with the last update time held as a long UTC timestamp.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminContact
{
    public string Email { get; set; }

    public string PhoneNumber { get; set; }

    public long UpdatedOnTimestampUtc { get; set; }
}
