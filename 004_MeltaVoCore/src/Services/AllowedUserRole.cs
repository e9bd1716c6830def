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
	}
}
