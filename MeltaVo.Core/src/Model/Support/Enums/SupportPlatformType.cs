/*
 * Distinguishes the two mobile platforms, Android (0) and iOS (1), each with an upper-case Display
 * Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportPlatformType
    {
        /**
        * Android device.
        */
        [Display(Description = "ANDROID")]
        Android,

        /**
        * ios device.
        */
        [Display(Description = "IOS")]
        Ios,
	}
}
