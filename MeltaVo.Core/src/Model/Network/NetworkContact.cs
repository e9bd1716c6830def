/*
 * Holds one network contact's name parts, function and display details, and builds the full name
 * and initial shown for that contact.
 */
using System;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Network
{
    public class NetworkContact
    {
		public string Identifier { get; set; }
        public string Surname { get; set; }
        public string Name { get; set; }
        public string Insertion { get; set; }
		public bool IsLocal { get; set; }
        public string Function { get; set; }
        public bool IsSelf { get; set; }
		public string FullName
		{
			get
			{
                return CreateFullName(Name, Insertion, Surname);
			}
		}
		/// <summary>
		/// First letter of Name in upper case, so "jo" gives "J"; null when Name is null or empty.
		/// </summary>
		public string NameInitial => string.IsNullOrEmpty(Name) ? null : Name.Substring(0, 1).ToUpper();

        /// <summary>
        /// Defaults to black until a color is assigned.
        /// </summary>
        private string _colorHexCode = "#000000";
        public string LocalColorHexCode
        {
            get => _colorHexCode;
            set => _colorHexCode = value;
        }

        /// <summary>
        /// Joins only the non-empty parts with single spaces, so a missing part leaves no extra
        /// space. For example, ("Jo", "de", "Vries") gives "Jo de Vries", (null, "de", "Vries")
        /// gives "de Vries", and all empty parts give an empty string.
        /// </summary>
        public static string CreateFullName(string name, string insertion, string surname)
        {
            string fullname = "";
            if (!string.IsNullOrEmpty(name))
            {
                fullname += name;
            }
            if (!string.IsNullOrEmpty(insertion))
            {
                if (!string.IsNullOrEmpty(fullname))
                {
                    fullname += " ";
                }

                fullname += insertion;
            }
            if (!string.IsNullOrEmpty(surname))
            {
                if (!string.IsNullOrEmpty(fullname))
                {
                    fullname += " ";
                }

                fullname += surname;
            }

            return fullname;
        }
    }
}
