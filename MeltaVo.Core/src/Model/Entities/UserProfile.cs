/*
 * Stored user profile whose GetDisplayName picks a first name to show. It uses FirstName when that
 * is set and otherwise the first space-separated word of Name.
 */
using SQLite;
using System;
using MileFen.Core.Extensions;

namespace MeltaVo.Core.Model.Entities
{
    public class UserProfile
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public string FirstName { get; set; }

        public string Email { get; set; }

        public string Telephone { get; set; }

        /// <summary>
        /// Profile picture, base64-encoded.
        /// </summary>
        public string ImageData { get; set; }

        public string GetDisplayName(bool isTitle)
        {
            var firstName = string.Empty;

            if (!string.IsNullOrEmpty(FirstName))
            {
                // FirstName wins even when Name is also set.
                firstName = FirstName;
            }
            else if (!string.IsNullOrEmpty(Name))
            {
                // A Name of "first last" gives "first"; when both names are null or empty, the
                // result is an empty string.
                var splitted = Name.Split(' ');

                if (splitted.Length > 0)
                {
                    firstName = splitted[0];
                }
            }

            // For DALDAREN the name is lower-cased when shown as a title.
            if (isTitle && CompanyUtils.Current == OperationCompany.DALDAREN)
            {
                // ToLower follows the casing rules of the current culture.
                firstName = firstName.ToLower();
            }

            return firstName;
        }
    }
}
