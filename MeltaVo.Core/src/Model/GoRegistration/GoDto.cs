/*
 * Plain data holders for the go registration flow: form contents with their pick lists, settings
 * with locations and grouped items, the submitted registration, and enums for results and states.
 * Pick-list entries share GoSelectValue, whose code, description and subtitle are fixed at
 * construction while Selected can change. GoFormData is filled through one constructor, whereas
 * RegistrationData and the settings types are built by assigning properties. Enum members carry
 * Display descriptions holding text codes that ToString does not return.
 */
namespace MeltaVo.Core.Model.GoRegistration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    #region Form data

    /// <summary>
    /// Country entry for a pick list; like the experience and education types, it passes null as
    /// its subtitle.
    /// </summary>
    public class GoCountry : GoSelectValue
    {
        public GoCountry(string code, string description) : base(code, description, null) { }
    }

    public class GoEducationType : GoSelectValue
    {
        public GoEducationType(string code, string description) : base(code, description, null) { }
    }

    public class GoExperience : GoSelectValue
    {
        public GoExperience(string code, string description) : base(code, description, null) { }
    }

    /// <summary>
    /// Form state built in one constructor call; text parameters default to empty strings, so
    /// omitted fields read as "" rather than null. JobOptions, EmailForMailListSubscription and
    /// PostalCodeForLocationCheck are not constructor inputs and stay null until they are assigned.
    /// </summary>
    public class GoFormData
    {
        /// <summary>
        /// Date of birth comes in both as a nullable DateTime and as a string; the two are stored
        /// as given and are never checked against each other.
        /// </summary>
        public GoFormData(List<GoCountry> countries, List<GoExperience> experiences, List<GoEducationType> educationTypes, bool formIsPrefilled, string firstName = "", string initials = "", string preposition = "", string surname = "", GoGenderEnum gender = GoGenderEnum.Unknown, DateTime? dateOfBirthDateTime = null, string dateOfBirth = "", string phoneNumber = "", string countryCode = "", string postalCode = "", string houseNumber = "", string houseNumberSuffix = "", string street = "", string place = "", bool educationFinishedWithinTwoYears = false, string educationTypeCode = "")
        {
            Countries = countries;
            Experiences = experiences;
            EducationTypes = educationTypes;
            FormIsPrefilled = formIsPrefilled;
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

        // SelectLists
        public List<GoCountry> Countries { get; private set; }
        public List<GoExperience> Experiences { get; private set; }
        public List<GoEducationType> EducationTypes { get; private set; }
        public List<GoJobOption> JobOptions { get; set; }

        // Form
        public bool FormIsPrefilled { get; private set; }
        public string FirstName { get; private set; }
        public string Initials { get; private set; }
        public string Preposition { get; private set; }
        public string Surname { get; private set; }
        /// <summary>
        /// Gender, PhoneNumber, PostalCode and EducationTypeCode have public setters, so they can
        /// change after construction, while the other form fields cannot.
        /// </summary>
        public GoGenderEnum Gender { get; set; }
        public DateTime? DateOfBirthDateTime { get; private set; }
        public string DateOfBirth { get; private set; }
        public string PhoneNumber { get; set; }
        public string CountryCode { get; private set; }
        public string PostalCode { get; set; }
        public string EducationTypeCode { get; set; }
        public string HouseNumber { get; private set; }
        public string HouseNumberSuffix { get; private set; }
        public string Street { get; private set; }
        public string Place { get; private set; }
        public string EmailForMailListSubscription { get; set; }
        public string PostalCodeForLocationCheck { get; set; }
    }

    /// <summary>
    /// Job entry with a subtitle that also holds the chosen experience code and motivation text for
    /// that job; IsAvailable starts true until it is set otherwise.
    /// </summary>
    public class GoJobOption : GoSelectValue
    {
        public GoJobOption(string code, string description, string subtitle) : base(code, description, subtitle) { }

        public bool IsAvailable { get; set; } = true;
        public string SelectedExperienceCode { get; set; }
        public string Motivation { get; set; }
    }

    public class GoSelectValue
    {
        public GoSelectValue(string code, string description, string subtitle)
        {
            Code = code;
            Description = description;
            Subtitle = subtitle;
        }

        public string Code { get; private set; }
        public string Description { get; private set; }
        /// <summary>
        /// The only member of the entry that can be set after construction; it starts false.
        /// </summary>
        public bool Selected { get; set; }
        public string Subtitle { get; private set; }
    }

    #endregion Form data

    #region Settings data

    /// <summary>
    /// Settings payload made of an active flag, locations that each name a category, and groups in
    /// which each category lists code and description pairs.
    /// </summary>
    public class GoSettingsData
    {
        public bool Active { get; set; }
        public List<GoProfileLocation> GoLocations { get; set; }
        public List<GoCategoryItem> GoOtherItems { get; set; }
    }

    public class GoProfileLocation
    {
        public string CategoryName { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
    }

    public class GoCategoryItem
    {
        public string CategoryName { get; set; }
        public List<GoItemInfo> GoItems { get; set; }
    }

    public class GoItemInfo
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    #endregion Settings data

    /// <summary>
    /// Registration payload with public setters throughout; date of birth is kept only as a
    /// nullable DateTime here, with no string form as in GoFormData, and Gender defaults to
    /// Unknown, the first member.
    /// </summary>
    public class RegistrationData
    {
        public string FirstName { get; set; }
        public string Initials { get; set; }
        public string Insertion { get; set; }
        public string Surname { get; set; }
        public GoGenderEnum Gender { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Phone { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string HouseNumber { get; set; }
        public string HouseNumberSuffix { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public List<GoJobOption> JobOptions { get; set; }
    }

    /// <summary>
    /// ToString gives the member name, so getting the upper-case code, for example
    /// NO_OPEN_REGISTRATION for NoOpenRegistration, means reading the Display attribute through
    /// reflection.
    /// </summary>
    public enum ActivateUserResultType
    {
        [Display(Description = "SUCCESS")]
        Success,
        [Display(Description = "NO_OPEN_REGISTRATION")]
        NoOpenRegistration,
        [Display(Description = "ERROR")]
        Error
    }

    public enum DeactivateUserResultType
    {
        [Display(Description = "SUCCESS")]
        Success,
        [Display(Description = "NO_OPEN_REGISTRATION")]
        NoOpenRegistration,
        [Display(Description = "ERROR")]
        Error
    }

    public enum AvailabilityStatus
    {
        [Display(Description = "AVAILABLE")]
        Available,
        [Display(Description = "NOT_AVAILABLE")]
        NotAvailable
    }

    public enum GoRegisterLanguageType
    {
        [Display(Description = "DUTCH")]
        Dutch,
        [Display(Description = "ENGLISH")]
        English,
        [Display(Description = "POLISH")]
        Polish
    }

    /// <summary>
    /// Unknown is the first member, with value 0, so a default or unset GoGenderEnum is Unknown;
    /// its Display description is empty.
    /// </summary>
    public enum GoGenderEnum
    {
        [Display(Description = "")]
        Unknown,

        [Display(Description = "MALE")]
        Male,

        [Display(Description = "FEMALE")]
        Female
    }

    /// <summary>
    /// Unlike GoGenderEnum, Unknown comes last here with value 2, so default(GoEducationStateEnum)
    /// is FinishedStillAStudent, not Unknown.
    /// </summary>
    public enum GoEducationStateEnum
    {
        [Display(Description = "FinishedStillAStudent")]
        FinishedStillAStudent,

        [Display(Description = "FinishedNotAStudent")]
        FinishedNotAStudent,

        [Display(Description = "")]
        Unknown
    }
}
