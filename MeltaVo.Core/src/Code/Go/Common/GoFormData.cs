/*
 * Carries the option lists and the user's personal details for a registration form. The
 * constructor sets the lists, FormIsPrefilled and MinimalAge, which have private setters, and
 * fills the personal fields. When those fields are not passed, they default to empty strings,
 * GoGenderEnum.Unknown and a null birth date. JobOptions and the mail-list, location-check and
 * flexible-jobs properties are not set by the constructor, so they stay null or false until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Go.Common
{
    public class GoFormData
    {
        /// <summary>
        /// Private setters prevent replacing the lists after construction, but whoever holds a list
        /// can still change its contents.
        /// </summary>
        public GoFormData(List<GoCountry> countries, List<GoExperience> experiences, List<GoEducationType> educationTypes, bool formIsPrefilled, int minimalAge, string firstName = "", string initials = "", string preposition = "", string surname = "", GoGenderEnum gender = GoGenderEnum.Unknown, DateTime? dateOfBirthDateTime = null, string dateOfBirth = "", string phoneNumber = "", string countryCode = "", string postalCode = "", string houseNumber = "", string houseNumberSuffix = "", string street = "", string place = "", bool educationFinishedWithinTwoYears = false, string educationTypeCode = "")
        {
            Countries = countries;
            Experiences = experiences;
            EducationTypes = educationTypes;
            FormIsPrefilled = formIsPrefilled;
            MinimalAge = minimalAge;

            FirstName = firstName;
            Initials = initials;
            Preposition = preposition;
            Surname = surname;
            Gender = gender;
            DateOfBirthDateTime = dateOfBirthDateTime;
            DateOfBirth = dateOfBirth;
            PhoneNumber = phoneNumber;
            CountryCode = countryCode;
            PostalCode = postalCode;
            EducationTypeCode = educationTypeCode;
            HouseNumber = houseNumber;
            HouseNumberSuffix = houseNumberSuffix;
            Street = street;
            Place = place;
        }

        public List<GoCountry> Countries { get; private set; }

        public List<GoExperience> Experiences { get; private set; }

        public List<GoEducationType> EducationTypes { get; private set; }

        public List<GoJobOption> JobOptions { get; set; }

        public bool FormIsPrefilled { get; private set; }

        public int MinimalAge { get; private set; }

        public string FirstName { get; set; }

        public string Initials { get; set; }

        public string Preposition { get; set; }

        public string Surname { get; set; }

        public GoGenderEnum Gender { get; set; }

        /// <summary>
        /// Stored separately from the DateOfBirth string; nothing in this class keeps the two in
        /// step.
        /// </summary>
        public DateTime? DateOfBirthDateTime { get; set; }

        public string DateOfBirth { get; set; }

        public string PhoneNumber { get; set; }

        public string CountryCode { get; set; }

        public string PostalCode { get; set; }

        public string EducationTypeCode { get; set; }

        public string HouseNumber { get; set; }

        public string HouseNumberSuffix { get; set; }

        public string Street { get; set; }

        public string Place { get; set; }

        public string EmailForMailListSubscription { get; set; }

        public string PostalCodeForLocationCheck { get; set; }

        public string ApplyForEmailList { get; set; }

        public bool UserWantsToDoFlexibleJobs { get; set; }
    }
}
