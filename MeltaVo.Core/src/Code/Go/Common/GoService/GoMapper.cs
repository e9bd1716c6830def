/*
 * Converts REST response models for jobs, job clusters and registration metadata into app models,
 * and builds request JSON from a user's RegistrationData. Job responses pass each job through a
 * shared Map that copies base fields and derives the cluster type. Detail jobs then add nested
 * weeks, days and cluster jobs, each of which inherits that cluster type. Status responses share a
 * second Map that copies onboarding fields. Enum values come from description strings, with an
 * explicit fallback value in each call. The only shared state is a lazily resolved text service,
 * which formats week-number labels.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services.Rest.Model.Go;
using MeltaVo.Core.Services.Rest.Responses.Go;
using MeltaVo.Core.Utils;
using GoRegistrationMetadataJson = MeltaVo.Core.Services.Rest.Model.Go.GoRegistrationMetadataJson;
using GoJobCountryJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobCountryJson;
using GoJobExperienceJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobExperienceJson;
using GoJobEducationJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobEducationJson;
using GoJobOptionJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobOptionJson;

namespace MeltaVo.Core.Code.Go.Common.GoService
{
    public static class GoMapper
    {
        /// <summary>
        /// Year-month-day pattern used only by CreatePerson to serialize the date of birth.
        /// </summary>
        const string dateFormat = "yyyy-MM-dd";
        /// <summary>
        /// Cached text service behind TextService; stays null until a cluster week is first mapped.
        /// </summary>
        static ITextService _textService;
        /// <summary>
        /// Resolved from the dependency container on first access and reused afterwards, so the
        /// container must be set up before any detail job with cluster weeks is mapped.
        /// </summary>
        internal static ITextService TextService
        {
            get
            {
                if(_textService == null)
                {
                    _textService = DependencyUtils.Resolve<ITextService>();
                }
                return _textService;
            }
        }

        /// <summary>
        /// Copies the onboarding status first, then converts the job list. response.jobs is
        /// iterated directly, so it must not be null.
        /// </summary>
        public static GetJobsResult CreateGetJobsResult(GoJobsResponse response, GoJobType goJobType)
        {
            var result = new GetJobsResult();
            Map(response, result);
            result.GoJobs = CreateGoJobList(response.jobs, goJobType);
            return result;
        }

        /// <summary>
        /// Detail variant: response.job goes to the JobInformationJson overload, which returns null
        /// when the job is missing, so GoJob can be null on a successful response.
        /// </summary>
        public static GetJobResult CreateGetJobResult(GoJobResponse response, GoJobType goJobType)
        {
            var result = new GetJobResult();
            Map(response, result);
            result.GoJob = CreateGoJob(response.job, goJobType);
            return result;
        }

        /// <summary>
        /// jobApplyResult is parsed from its description with Error as the fallback value, and
        /// per-job errors are collected alongside.
        /// </summary>
        public static GoJobClusterApplyResult CreateJobClusterApplyResult(GoApplyJobsOfClusterResponse response)
        {
            var result = new GoJobClusterApplyResult
            {
                ResultType = EnumerableUtils.ToEnumFromDescription(response.jobApplyResult, GoJobClusterApplyResultType.Error),
                JobErrors = CreateClusterJobErrors(response.jobErrors)
            };
            return result;
        }

        /// <summary>
        /// A null error list yields an empty list, so callers can enumerate JobErrors without a
        /// null check.
        /// </summary>
        private static List<JobClusterError> CreateClusterJobErrors(List<JobClusterErrorJson> data)
        {
            var result = new List<JobClusterError>();
            if (data == null)
                return result;
            foreach (var jobClusterErrorJson in data)
            {
                result.Add(CreateClusterError(jobClusterErrorJson));
            }
            return result;
        }

        /// <summary>
        /// The identifier becomes RequestNumber; errorResult is parsed with AlreadyFullFilled
        /// passed as the fallback value.
        /// </summary>
        private static JobClusterError CreateClusterError(JobClusterErrorJson data)
        {
            var result = new JobClusterError
            {
                RequestNumber = data.identifier,
                ErrorType = EnumerableUtils.ToEnumFromDescription(data.errorResult, JobClusterErrorType.AlreadyFullFilled)
            };
            return result;
        }

        /// <summary>
        /// Shared by both job result creators, since both responses carry onboarding fields through
        /// GoBaseStatusResponse; NotRequested and NoOnboarding are the fallback values.
        /// </summary>
        static void Map(GoBaseStatusResponse response, BaseStatusResult result)
        {
            result.NeedsOnboarding = response.needsOnboarding;
            result.OnboardingRequest = EnumerableUtils.ToEnumFromDescription(response.onboardingRequest, OnboardingRequestType.NotRequested);
            result.OnboardingType = EnumerableUtils.ToEnumFromDescription(response.onboardingType, OnboardingType.NoOnboarding);
        }

        /// <summary>
        /// Null entries produce null from CreateGoJob and are skipped, so the result can be shorter
        /// than the input. The list itself must be non-null.
        /// </summary>
        public static List<GoJob> CreateGoJobList(List<JobDataJson> jobsJson, GoJobType goJobType)
        {
            var result = new List<GoJob>();
            foreach (var jobJson in jobsJson)
            {
                var job = CreateGoJob(jobJson, goJobType);
                if(job != null)
                    result.Add(job);
            }
            return result;
        }

        /// <summary>
        /// Builds a detail job, setting IsDetailJob and the text fields that only the detail
        /// payload carries, before delegating the base fields to Map.
        /// </summary>
        public static GoJob CreateGoJob(JobInformationJson data, GoJobType goJobType)
        {
            if (data == null)
                return null;

            var result = new GoJob
            {
                PracticalInformation = data.additionalInformation,
                JobDescription = data.information,
                PhoneNumber = data.phoneNumber,
                GoJobType = goJobType,
                IsDetailJob = true
            };
            //Map from the base job json object
            Map(data, result);

            // Must run after Map, because Map sets TypeJobCluster, and every nested cluster job
            // copies that value into GoJobTypeCluster and IsSelected.
            result.ClusterWeeks = CreateClusterWeeks(data.clusterWeeks, result.TypeJobCluster);

            return result;
        }

        /// <summary>
        /// Summary job for lists: only base fields are mapped, IsDetailJob keeps its default, and
        /// ClusterWeeks is not built.
        /// </summary>
        public static GoJob CreateGoJob(JobDataJson jobDataJson, GoJobType goJobType)
        {
            if (jobDataJson == null)
                return null;

            var result = new GoJob
            {
                GoJobType = goJobType
            };
            //Map from the base job json object
            Map(jobDataJson, result);

            return result;
        }

        /// <summary>
        /// A null week list gives an empty list. Every week receives the same cluster type.
        /// </summary>
        private static List<GoClusterWeek> CreateClusterWeeks(List<ClusterWeekJson> data, GoJobTypeCluster clusterType)
        {
            var result = new List<GoClusterWeek>();
            if (data == null)
                return result;
            foreach (var week in data)
            {
                result.Add(CreateClusterWeek(week, clusterType));
            }
            return result;
        }

        /// <summary>
        /// Dates are converted from their JSON strings. WeekNumber is not the raw number but a
        /// localized label, formatted from the raw weekNumber through the lazily resolved
        /// TextService.
        /// </summary>
        private static GoClusterWeek CreateClusterWeek(ClusterWeekJson data, GoJobTypeCluster clusterType)
        {
            var result = new GoClusterWeek
            {
                ClusterDays = CreateClusterDays(data.clusterDays, clusterType),
                WeekStartDate = data.weekStartDate.Convert(),
                WeekEndDate = data.weekEndDate.Convert()
            };
            result.WeekNumber = TextService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_weekNumber_label, TextType.Label, data.weekNumber);
            return result;
        }

        /// <summary>
        /// A null day list gives an empty list, so a week with no days still maps.
        /// </summary>
        private static List<GoClusterDay> CreateClusterDays(List<ClusterDayJson> data, GoJobTypeCluster clusterType)
        {
            var result = new List<GoClusterDay>();
            if (data == null)
                return result;
            foreach (var day in data)
            {
                result.Add(CreateClusterDay(day, clusterType));
            }
            return result;
        }

        /// <summary>
        /// Each day converts its date and passes the cluster type down to its jobs.
        /// </summary>
        private static GoClusterDay CreateClusterDay(ClusterDayJson data, GoJobTypeCluster clusterType)
        {
            var result = new GoClusterDay
            {
                DayDate = data.dayDate.Convert(),
                ClusterJobs = CreateClusterJobs(data.clusterJobs, clusterType)
            };
            return result;
        }

        /// <summary>
        /// A null job list gives an empty list for that day.
        /// </summary>
        private static List<GoClusterJob> CreateClusterJobs(List<ClusterJobJson> data, GoJobTypeCluster clusterType)
        {
            var result = new List<GoClusterJob>();
            if (data == null)
                return result;

            foreach (var job in data)
            {
                result.Add(CreateClusterJob(job, clusterType));
            }
            return result;
        }

        /// <summary>
        /// IsSelected is true only for LongJobs, where every item is mandatory, so those entries
        /// start selected; MultipleJobs and NoClusterJob entries start unselected.
        /// </summary>
        private static GoClusterJob CreateClusterJob(ClusterJobJson data, GoJobTypeCluster clusterType)
        {
            var result = new GoClusterJob
            {
                RequestNumber = data.requestNumber,
                StartDate = data.startDate.Convert(),
                EndDate = data.endDate.Convert(),
                PublicationEndDate = data.publicationEndDate.Convert(),
                GoJobTypeCluster = clusterType,
                IsSelected = (clusterType == GoJobTypeCluster.LongJobs)
            };
            // Called after the initializer has assigned every field, so the status title is
            // computed from the final dates and cluster type.
            result.UpdateStatusTitle();
            return result;
        }

        /// <summary>
        /// Copies the base job fields shared by summary and detail payloads and derives the three
        /// cluster flags from the clusterType string.
        /// </summary>
        private static void Map(JobDataJson from, GoJob to)
        {
            to.RequestNumber = from.requestNumber;
            to.Brand = from.brand;
            to.Location = from.location;
            to.DistanceInMeters = from.distanceInMeters;
            to.GeoLocation = CreateGoGeoData(from.geolocation);
            to.Function = from.function;
            // date and publicationEndDate are always converted, while endDate below is optional.
            to.StartDate = from.date.Convert();
            to.StartTime = from.startTime;
            // A null or empty endDate leaves EndDate null instead of being passed to Convert.
            to.EndDate = (string.IsNullOrEmpty(from.endDate)) ? null : from.endDate.Convert();
            to.EndTime = from.endTime;
            to.PublicationEndDate = from.publicationEndDate.Convert();
            to.Status = EnumerableUtils.ToEnumFromDescription(from.status, GoJobRequestStatus.Pending);
            // Comparing from the literal means a null clusterType reaches the else branch.
            // "ALL_ITEMS_MANDATORY" gives LongJobs with optional slots unchecked; "ITEMS_OPTIONAL"
            // gives MultipleJobs with them checked; any other value is a non-cluster job.
            if ("ALL_ITEMS_MANDATORY".Equals(from.clusterType))
            {
                to.TypeJobCluster = GoJobTypeCluster.LongJobs;
                to.IsClusterJob = true;
                to.IsOptionalTimeSlotChecked = false;
            }
            else if ("ITEMS_OPTIONAL".Equals(from.clusterType))
            {
                to.TypeJobCluster = GoJobTypeCluster.MultipleJobs;
                to.IsClusterJob = true;
                to.IsOptionalTimeSlotChecked = true;
            }
            else
            {
                to.TypeJobCluster = GoJobTypeCluster.NoClusterJob;
                to.IsClusterJob = false;
                to.IsOptionalTimeSlotChecked = false;
            }

            // Copied for every cluster type, including NoClusterJob.
            to.ClusterJobCount = from.jobsInCluster;
        }

        /// <summary>
        /// geoDataJson is dereferenced directly, so Map requires every job to carry geolocation.
        /// </summary>
        public static GoGeoData CreateGoGeoData(GeoDataJson geoDataJson)
        {
            var result = new GoGeoData
            {
                Latitude = geoDataJson.latitude,
                Longitude = geoDataJson.longitude
            };
            return result;
        }

        /// <summary>
        /// Only selected job options are sent, each with its chosen experience code and motivation.
        /// Of three options with only the second selected, the list holds one entry. Null
        /// JobOptions gives an empty list.
        /// </summary>
        public static List<GoWorkExperienceJson> CreateWorkExperiences(RegistrationData registrationData)
        {
            var result = new List<GoWorkExperienceJson>();

            if (registrationData.JobOptions != null)
            {
                foreach (var jobOp in registrationData.JobOptions)
                {
                    if (!jobOp.Selected)
                        continue;

                    var jsonJobOp = new GoWorkExperienceJson();
                    jsonJobOp.jobOptionCode = jobOp.Code;
                    jsonJobOp.experienceCode = jobOp.SelectedExperienceCode;
                    jsonJobOp.motivation = jobOp.Motivation;

                    result.Add(jsonJobOp);

                }
            }
            return result;
        }

        /// <summary>
        /// Same selection filter as CreateWorkExperiences, but each entry carries only the option
        /// code.
        /// </summary>
        public static List<GoJobOptionJson> CreateJobOptions(RegistrationData registrationData)
        {
            var result = new List<GoJobOptionJson>();

            if(registrationData.JobOptions != null)
            {
                foreach (var jobOp in registrationData.JobOptions)
                {
                    if (!jobOp.Selected)
                        continue;
                    var jsonJobOp = new GoJobOptionJson();
                    jsonJobOp.code = jobOp.Code;
                    result.Add(jsonJobOp);

                }
            }
            return result;
        }

        public static GoAddressJson CreateAddress(RegistrationData registrationData)
        {
            // Spaces are stripped and one is re-inserted after the fourth character, so "1234AB"
            // and "1234 AB" both become "1234 AB". Any other postal code is sent as entered. A
            // null postal code stays null.
            string zipCode = registrationData.PostalCode?.Replace(" ", "");
            // Letter case is kept, so "1234ab" becomes "1234 ab", and "12 34AB" becomes "1234 AB"
            // after stripping. When there is no match, the original input is returned with its
            // spaces, so "AB12 3CD" is sent unchanged.
            zipCode = (zipCode != null && Regex.IsMatch(zipCode, "^[0-9]{4}[A-Za-z]+$")) ? zipCode.Insert(4, " ") : registrationData.PostalCode;
            var result = new GoAddressJson
            {
                city = registrationData.City,
                countryCode = registrationData.CountryCode,
                houseNumber = registrationData.HouseNumber,
                houseNumberSuffix = registrationData.HouseNumberSuffix,
                postalCode = zipCode,
                street = registrationData.Street
            };
            return result;
        }

        /// <summary>
        /// A missing date of birth is sent as an empty string rather than null; otherwise it is
        /// formatted with dateFormat.
        /// </summary>
        public static GoPersonDataV2Json CreatePerson(RegistrationData registrationData)
        {
            var result = new GoPersonDataV2Json
            {
                dateOfBirth = (registrationData.DateOfBirth == null) ? string.Empty : registrationData.DateOfBirth.Value.Convert(dateFormat),
                firstName = registrationData.FirstName,
                initials = registrationData.Initials,
                insertion = registrationData.Insertion,
                surname = registrationData.Surname
            };
            return result;
        }

        /// <summary>
        /// Only the phone number goes into the contact block.
        /// </summary>
        public static GoContactDataJson CreateContact(RegistrationData registrationData)
        {
            var result = new GoContactDataJson
            {
                phone = registrationData.Phone,
            };
            return result;
        }

        /// <summary>
        /// Builds the registration form. Lists that are null in the metadata become empty lists.
        /// The form is prefilled only when employee, person and address are all present; if any is
        /// missing, every personal and address field is an empty string and gender is Unknown.
        /// </summary>
        public static GoFormData Map(GoRegistrationMetadataJson metadataJson)
        {
            var countries = Create(metadataJson.countries);
            var experiences = Create(metadataJson.experiences);
            var educations = Create(metadataJson.educations);
            int minimalAge = metadataJson.minimalAge;

            // All three must be non-null, because the prefilled branch reads fields from both
            // person and address.
            bool isEmployeePresent = metadataJson.employee != null && metadataJson.employee.person != null && metadataJson.employee.address != null;
            // In both branches the education fields start as false and "", so they are never
            // prefilled from metadata.
            var result = (isEmployeePresent) ? new GoFormData(countries: countries,
                                        experiences: experiences,
                                        educationTypes: educations,
                                        formIsPrefilled: isEmployeePresent,
                                        minimalAge: minimalAge,
                                        firstName: metadataJson.employee.person.firstName,
                                        initials: metadataJson.employee.person.initials,
                                        preposition: metadataJson.employee.person.insertion,
                                        surname: metadataJson.employee.person.surname,
                                        gender: EnumerableUtils.ToEnumFromDescription(metadataJson.employee.person.gender, GoGenderEnum.Unknown),
                                        dateOfBirthDateTime: metadataJson.employee.person.dateOfBirth.Convert(),
                                        dateOfBirth: metadataJson.employee.person.dateOfBirth,
                                        phoneNumber: metadataJson.employee.person.phone,
                                        countryCode: metadataJson.employee.address.countryCode,
                                        postalCode: metadataJson.employee.address.postalCode,
                                        houseNumber: metadataJson.employee.address.houseNumber,
                                        houseNumberSuffix: metadataJson.employee.address.houseNumberSuffix,
                                        street: metadataJson.employee.address.street,
                                        place: metadataJson.employee.address.city,
                                        educationFinishedWithinTwoYears: false,
                                        educationTypeCode: ""
                                        ) : new GoFormData(countries: countries,
                                        experiences: experiences,
                                        educationTypes: educations,
                                        formIsPrefilled: isEmployeePresent,
                                        minimalAge: minimalAge,
                                        firstName: "",
                                        initials: "",
                                        preposition: "",
                                        surname: "",
                                        gender: GoGenderEnum.Unknown,
                                        dateOfBirthDateTime: null,
                                        dateOfBirth: "",
                                        phoneNumber: "",
                                        countryCode: "",
                                        postalCode: "",
                                        houseNumber: "",
                                        houseNumberSuffix: "",
                                        street: "",
                                        place: "",
                                        educationFinishedWithinTwoYears: false,
                                        educationTypeCode: "");
            // Job options are assigned after construction because the GoFormData constructor has
            // no parameter for them; a null list gives an empty one.
            result.JobOptions = Create(metadataJson.jobOptions);
            return result;
        }

        /// <summary>
        /// The list Create overloads differ only by element type; each returns an empty list for
        /// null input and converts every element in order.
        /// </summary>
        public static List<GoCountry> Create(List<GoJobCountryJson> countriesJson)
        {
            var list = new List<GoCountry>();
            if(countriesJson != null)
            {
                foreach (var countryJson in countriesJson)
                {
                    list.Add(Create(countryJson));
                }
            }
            return list;

        }

        public static List<GoExperience> Create(List<GoJobExperienceJson> experiencesJson)
        {
            var list = new List<GoExperience>();
            if (experiencesJson != null)
            {
                foreach (var experienceJson in experiencesJson)
                {
                    list.Add(Create(experienceJson));
                }
            }
            return list;
        }

        public static List<GoEducationType> Create(List<GoJobEducationJson> educationJsons)
        {
            var list = new List<GoEducationType>();
            if (educationJsons != null)
            {
                foreach (var educationJson in educationJsons)
                {
                    list.Add(Create(educationJson));
                }
            }
            return list;
        }

        public static List<GoJobOption> Create(List<GoJobOptionJson> jobOptionsJson)
        {
            var list = new List<GoJobOption>();
            if (jobOptionsJson != null)
            {
                foreach (var jobOptionJson in jobOptionsJson)
                {
                    list.Add(Create(jobOptionJson));
                }
            }
            return list;
        }

        /// <summary>
        /// Each single-item Create copies code and description into the app model; the element must
        /// be non-null.
        /// </summary>
        public static GoCountry Create(GoJobCountryJson countryJson)
        {
            return new GoCountry(countryJson.code, countryJson.description);
        }

        public static GoExperience Create(GoJobExperienceJson experienceJson)
        {
            return new GoExperience(experienceJson.code, experienceJson.description);
        }

        public static GoEducationType Create(GoJobEducationJson educationJson)
        {
            return new GoEducationType(educationJson.code, educationJson.description);
        }

        /// <summary>
        /// Unlike the other single-item overloads, job options also carry a subtitle.
        /// </summary>
        public static GoJobOption Create(GoJobOptionJson jobOptionJson)
        {
            return new GoJobOption(jobOptionJson.code, jobOptionJson.description, jobOptionJson.subtitle);
        }

    }

}
