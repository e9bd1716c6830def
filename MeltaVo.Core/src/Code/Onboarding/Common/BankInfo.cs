/*
 * Describes a bank by code, name and image URL, and supplies fixed display values: chevron and
 * placeholder resource names and the brand colour.
 */
using System.Drawing;
using MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Core.Code.Onboarding.Common
{
	public partial class BankInfo
	{
		public string Code { get; set; }

		public string Name { get; set; }

		public string UrlImage { get; set; }

		public string ListItemRightImageResource => "arrows_chevron_right";

		public Color NavigationItemColor => ColorSets.BrandColor;

		public string PlaceholderIconName => "logo_placeholder";
	}
}
