using System;

namespace MeltaVo.Core.Services
{
	/// <summary>
	/// AllowMultiple lets one class carry several roles, one attribute each.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class AllowedUserRole : Attribute
	{
		public UserRole Role;

		public AllowedUserRole(UserRole role)
		{
			Role = role;
		}

		/// <summary>
		/// Takes the role as the current screens name it (Code.Common.Models.UserRole, same names).
		/// </summary>
		public AllowedUserRole(MeltaVo.Core.Code.Common.Models.UserRole role)
			: this((UserRole)Enum.Parse(typeof(UserRole), role.ToString()))
		{
		}
	}
}
