using System;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// Registration data.
    /// </summary>
    public class RegistrationData
    {
        /// <summary>
        /// Gets or sets the first name of the applicant.
        /// </summary>
        /// <value><c>string</c> The firstname.</value>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the initials.
        /// </summary>
        /// <value><c>string</c> The initials.</value>
        public string Initials { get; set; }

        /// <summary>
        /// Gets or sets the insertion(tussenvoegsel).
        /// </summary>
        /// <value><c>string</c> The insertion.</value>
        public string Insertion { get; set; }

        /// <summary>
        /// Gets or sets the surname/lastname of the applicant.
        /// </summary>
        /// <value><c>string</c> The surname.</value>
        public string Surname { get; set; }

        /// <summary>
        /// Gets or sets the date of birth.
        /// </summary>
        /// <value><c>DateTime</c> The dateofbirth.</value>
        public DateTime? DateOfBirth { get; set; }

        /// <summary>
        /// Gets or sets the telephone number.
        /// </summary>
        /// <value><c>string</c> The phone.</value>
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the country code, only for those markets that have multiple options.
        /// </summary>
        /// <value><c>string</c> The CountryCode.</value>
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets the postalcode of the address (6 chars).
        /// </summary>
        /// <value>The postalcode.</value>
        public string PostalCode { get; set; }

        /// <summary>
        /// Gets or sets the housenumber of the address (without the suffix).
        /// </summary>
        /// <value><c>string</c> The HouseNumber.</value>
        public string HouseNumber { get; set; }

        /// <summary>
        /// Gets or sets the housenumbersuffix of the address.
        /// </summary>
        /// <value><c>string</c> The HouseNumberSuffix.</value>
        public string HouseNumberSuffix { get; set; }

        /// <summary>
        /// Gets or sets the street of the address.
        /// </summary>
        /// <value><c>string</c> The Street.</value>
        public string Street { get; set; }

        /// <summary>
        /// Gets or sets the city of the address.
        /// </summary>
        /// <value><c>string</c> The City.</value>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the job options.
        /// </summary>
        /// <value><c>List&lt;GoJobOption&gt;</c> The JobOptions.</value>
        public List<GoJobOption> JobOptions { get; set; }
    }
}
