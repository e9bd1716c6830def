/*
 * Feedback contact item that builds the subject choices a user sees from their roles and remembers
 * the chosen one. CreateSubjects fills Subjects with display texts and also maps each text to a
 * numeric SupportFeedbackSubject value. SelectSubject looks up the chosen text in that map, and
 * SelectedSubject, GetSubject and ReadyToSend read the result. The constructor clears the phone
 * and social links and marks the item as a contact form before it builds the subjects.
 */
using System.Collections.Generic;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support.Enums;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;

namespace MeltaVo.Core.Model.Support
{
    public class FeedbackInfo : SupportContactInfoItem
    {
        /// <summary>
        /// Starts empty, so a null roles argument is treated as a user with no roles, who gets only
        /// Home, Message, NewFunctionality, Vacancy and Other.
        /// </summary>
        private List<UserRole> userRoles = new List<UserRole>();

        /// <summary>
        /// Maps each shown subject text to the number that is later cast to SupportFeedbackSubject.
        /// </summary>
        private Dictionary<string, int> subjectIndexes;

        /// <summary>
        /// A separate flag is needed because _selectedSubject holds the enum's default value before
        /// any choice is made.
        /// </summary>
        private bool _subjectSelected;
        private SupportFeedbackSubject _selectedSubject;

        public FeedbackInfo(List<UserRole> userRoles) : base()
        {
            ContactForm = true;
            PhoneNumber = string.Empty;
            TwitterUrl = string.Empty;
            FacebookUrl = string.Empty;
            LinkedInUrl = string.Empty;
            subjectIndexes = new Dictionary<string, int>();

            if (userRoles != null)
            {
                this.userRoles = userRoles;
            }

            // Runs last because it needs subjectIndexes created and userRoles set, and it reads
            // Text from the base class.
            CreateSubjects();
        }

        public override SupportContactType ContactType => SupportContactType.Feedback;

        public override string NoInfoText => string.Empty;

        public override string SubTitle => Text.Format(Core.Messages.Messages.support_action_feedback_subtitle, TextType.Default);

        public override string Title => Text.Format(Core.Messages.Messages.support_action_team_name, TextType.Default);

        private void CreateSubjects()
        {
            List<string> list = new List<string>();

            if (userRoles.Contains(UserRole.Anonymous))
            {
                // Anonymous users get every subject, and the loop position is stored as the
                // number. Enum.GetValues returns the values in ascending order, so a position
                // equals its value only when the enum values run consecutively from zero.
                SupportFeedbackSubject[] enumValues = System.Enum.GetValues<SupportFeedbackSubject>();
                for (int index = 0; index < enumValues.Length; index++)
                {
                    SupportFeedbackSubject enumValue = enumValues[index];
                    switch (enumValue)
                    {
                        // Other is skipped here because both branches append it after sorting.
                        case SupportFeedbackSubject.Other:
                            break;
                        // Go is left out when the current operation company is PRITEREL.
                        case SupportFeedbackSubject.Go:
                            if (CompanyUtils.Current != OperationCompany.PRITEREL)
                            {
                                var subjectText = MessageUtils.GetSubjectText(enumValue, Text, TextType.Default);
                                list.Add(subjectText);
                                TryAddSubjectItem(subjectText, index);
                            }
                            break;
                        default:
                            var subject = MessageUtils.GetSubjectText(enumValue, Text, TextType.Default);
                            list.Add(subject);
                            TryAddSubjectItem(subject, index);
                            break;
                    }
                }
            }
            else
            {
                if (userRoles.Contains(UserRole.Iplan))
                {
                    var availabilityText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Availability, Text, TextType.Default);
                    var scheduleText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Schedule, Text, TextType.Default);
                    list.Add(availabilityText);
                    list.Add(scheduleText);

                    // SelectSubject casts these fixed numbers straight to SupportFeedbackSubject,
                    // so each must equal the numeric value of the subject whose text it is paired
                    // with.
                    TryAddSubjectItem(availabilityText, 1);
                    TryAddSubjectItem(scheduleText, 0);
                }

                if (userRoles.Contains(UserRole.Go))
                {
                    var goText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Go, Text, TextType.Default);
                    list.Add(goText);

                    TryAddSubjectItem(goText, 6);
                }

                if (userRoles.Contains(UserRole.Employee))
                {
                    var financeText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Finance, Text, TextType.Default);
                    var timeSheetText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Timesheet, Text, TextType.Default);
                    list.Add(financeText);
                    list.Add(timeSheetText);

                    TryAddSubjectItem(financeText, 3);
                    TryAddSubjectItem(timeSheetText, 2);
                }

                // Added for every user who is not anonymous, whatever other roles they have.
                var homeText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Home, Text, TextType.Default);
                var messagesText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Message, Text, TextType.Default);
                var newFunctionalityText = MessageUtils.GetSubjectText(SupportFeedbackSubject.NewFunctionality, Text, TextType.Default);
                var vacancyText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Vacancy, Text, TextType.Default);
                list.Add(homeText);
                list.Add(messagesText);
                list.Add(newFunctionalityText);
                list.Add(vacancyText);

                TryAddSubjectItem(homeText, 4);
                TryAddSubjectItem(messagesText, 5);
                TryAddSubjectItem(newFunctionalityText, 7);
                TryAddSubjectItem(vacancyText, 10);
            }

            // Sorts the texts alphabetically using the current culture. Appending Other afterwards
            // keeps it last, so the texts Vacancy and Home become Home, Vacancy, Other.
            list.Sort();

            var otherText = MessageUtils.GetSubjectText(SupportFeedbackSubject.Other, Text, TextType.Default);
            list.Add(otherText);

            TryAddSubjectItem(otherText, 8);

            Subjects = list;
        }

        /// <summary>
        /// The first entry wins: if two subjects share a text, the later number is dropped while
        /// the list still shows both texts.
        /// </summary>
        private void TryAddSubjectItem(string index, int enumValue)
        {
            if (!subjectIndexes.ContainsKey(index))
            {
                subjectIndexes.Add(index, enumValue);
            }
        }

        /// <summary>
        /// Requires a chosen subject and a non-empty short description and description.
        /// </summary>
        public override bool ReadyToSend => _subjectSelected && !string.IsNullOrEmpty(ShortDescription) && !string.IsNullOrEmpty(Description);

        public override void SelectSubject(string subject)
        {
            // Throws KeyNotFoundException for any text that CreateSubjects did not produce, so the
            // argument must exactly match one of the Subjects strings.
            int v = subjectIndexes[subject];
            _selectedSubject = (SupportFeedbackSubject)v;
            _subjectSelected = true;
        }

        public override string SelectedSubject
        {
            get
            {
                // Rebuilds the text from the stored enum instead of keeping the string that was
                // passed to SelectSubject.
                if (_subjectSelected == true)
                    return MessageUtils.GetSubjectText(_selectedSubject, Text, TextType.Default);
                return string.Empty;
            }
        }

        public SupportFeedbackSubject? GetSubject()
        {
            // Null until SelectSubject has run.
            if (_subjectSelected == true)
                return _selectedSubject;
            else
                return null;
        }
    }
}
