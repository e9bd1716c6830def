/*
 * Models the support channels that a contact action can show: pool, placement, online, Go and app
 * support. The abstract base holds the channel fields, the localised labels and the contact form
 * state, and each subclass supplies its own type, title, subtitle and no-info text. The form works
 * in steps: assigning Subjects sets HasSubjects, SelectSubject stores the choice, and ReadyToSend
 * checks the description against both. A completed contact action reads its Title from the chosen
 * item, so every subclass needs a usable Title.
 */
using System.Collections.Generic;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Support
{
    public abstract class SupportContactInfoItem
    {
        /// <summary>
        /// Only SetCompleteActionFailed writes this flag, and only ever to true, so once set it
        /// stays set for the life of the item.
        /// </summary>
        bool _completeActionFailed = false;
        public ITextService Text { get; set; }

        /// <summary>
        /// Each item resolves the text service when it is built, so the dependency container must
        /// be ready before any item is created.
        /// </summary>
        protected SupportContactInfoItem()
        {
            // Every label property reads Text on each access, and the public setter lets it be
            // replaced after construction.
            Text = DependencyUtils.Resolve<ITextService>();
        }

        /// <summary>
        /// This flag on its own makes OnlineSupport true, even when no phone number or social link
        /// is set.
        /// </summary>
        public bool ContactForm { get; set; }

        public string PhoneNumber { get; set; }

        public string TwitterUrl { get; set; }

        public string FacebookUrl { get; set; }

        public string LinkedInUrl { get; set; }

        public void SetCompleteActionFailed()
        {
            _completeActionFailed = true;
        }

        public bool CompleteActionFailed
        {
            get { return _completeActionFailed; }
        }

        protected string OnlineSupportName
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_online_name); }
        }

        protected string GoSupportName
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_go_name); }
        }

        /// <summary>
        /// Unlike the other names, this one is looked up with Text.Get and a literal dotted key
        /// rather than with Text.Format and a message constant.
        /// </summary>
        protected string ExpensesSupportName
        {
            get { return Text.Get("support.contact.expenses.name"); }
        }

        public abstract SupportContactType ContactType { get; }

        public abstract string Title { get; }

        public abstract string SubTitle { get; }

        /// <summary>
        /// The item counts as online when it has a contact form or any social link; a phone number
        /// alone does not count.
        /// </summary>
        public bool OnlineSupport => ContactForm || !string.IsNullOrEmpty(TwitterUrl) || !string.IsNullOrEmpty(FacebookUrl) || !string.IsNullOrEmpty(LinkedInUrl);

        /// <summary>
        /// A phone number does count here. For example, an item with only a phone number has
        /// OnlineSupport false but ContactInfoFound true.
        /// </summary>
        public bool ContactInfoFound => OnlineSupport || !string.IsNullOrEmpty(PhoneNumber);
        
        public abstract string NoInfoText { get; }

        public bool Expanded { get; set; }

        public string CallButtonText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.actions_call_message); }
        }

        public string TwitterText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.twitter_label); }
        }

        public string FacebookText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.facebook_label); }
        }

        public string LinkedinText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.linkedin_label); }
        }

        public string ContactFormText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_form_label); }
        }

        public string ContactFormButtonText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.actions_send_message); }
        }

        public string ContactFormAskYourQuestionHintText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_form_ask_question_hint); }
        }

        /// <summary>
        /// Assigning Subjects recomputes this value, but a later direct assignment can make it
        /// disagree with the list, and ReadyToSend follows this flag, not the list.
        /// </summary>
        public virtual bool HasSubjects { get; set; }

        public string ContactFormSubjectHintText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_form_subject_hint); }
        }

        public string ContactFormShortDescriptionHintText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_form_short_description_hint); }
        }

        public string ContactFormEmailHintText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_form_email_hint); }
        }

        public string ContactFormDetailedDescriptionHintText
        {
            get { return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_form_detailed_description_hint); }
        }

        public string ShortDescription { get; set; }
        /// <summary>
        /// Stays null until Subjects is assigned, so the getter can return null while HasSubjects
        /// keeps its default of false.
        /// </summary>
        private List<string> subjects;

        public List<string> Subjects
        {
            get { return subjects; }
            set
            {
                subjects = value;
                // A null or empty list gives false through the null-conditional operator, because
                // a null count is not greater than zero.
                HasSubjects = subjects?.Count > 0;
            }
        }

        /// <summary>
        /// Any string is stored, including null or one that is not in Subjects, and the private
        /// setter makes this the only outside way to set the subject.
        /// </summary>
        public virtual void SelectSubject(string subject)
        {
            SelectedSubject = subject;
        }

        public virtual string SelectedSubject { get; private set; }

        public string Email { get; set; }
        public string Description { get; set; }

        public virtual bool ReadyToSend
        {
            get
            {
                // When there are subjects, one must be selected; the short description and email
                // are never required.
                if (HasSubjects)
                {
                    // For example, a Description of "x" with no selected subject gives false, and
                    // the same item without subjects gives true.
                    return !string.IsNullOrEmpty(Description) && !string.IsNullOrEmpty(SelectedSubject);
                }
                return !string.IsNullOrEmpty(Description);
            }
        }
    }

    public class SupportPoolInfo : SupportContactInfoItem
    {
        public string PoolName { get; set; }
        /// <summary>
        /// The title is the pool name as given, so it is null until PoolName is set.
        /// </summary>
        public override string Title => PoolName;

        public override SupportContactType ContactType => SupportContactType.Pool;

        public override string SubTitle => Text.Format(MeltaVo.Core.Messages.Messages.support_contact_pool_subtitle);

        public override string NoInfoText => Text.Format(MeltaVo.Core.Messages.Messages.support_contact_noinfo_pool_label);
    }

    public class SupportPlacementInfo : SupportContactInfoItem
    {
        public string LabelCode { get; set; }
        
        public string UnitCode { get; set; }

        public string BranchName { get; set; }
        
        /// <summary>
        /// Only BranchName is shown as the title; LabelCode and UnitCode are not used in any text
        /// produced here.
        /// </summary>
        public override string Title => BranchName;
        public override SupportContactType ContactType => SupportContactType.Placement;

        public override string SubTitle => Text.Format(MeltaVo.Core.Messages.Messages.support_contact_placement_subtitle);

        public override string NoInfoText => Text.Format(MeltaVo.Core.Messages.Messages.support_contact_noinfo_placement_label);
    }

    public class SupportOnlineInfo : SupportContactInfoItem
    {
        /// <summary>
        /// The same localised name serves as the title and fills the subtitle placeholder.
        /// </summary>
        public override string Title => OnlineSupportName;

        public override SupportContactType ContactType => SupportContactType.OnlineSupport;

        /// <summary>
        /// The localised subtitle is a format string whose {0} placeholder receives the online
        /// support name.
        /// </summary>
        public override string SubTitle => string.Format(Text.Format(MeltaVo.Core.Messages.Messages.support_contact_online_subtitle), OnlineSupportName);

        /// <summary>
        /// Online and Go support share the general no-info label, while pool and placement each
        /// have their own.
        /// </summary>
        public override string NoInfoText => Text.Format(MeltaVo.Core.Messages.Messages.support_contact_noinfo_general_label);
    }

    public class SupportGoInfo : SupportContactInfoItem
    {
        public override string Title => GoSupportName;

        public override SupportContactType ContactType => SupportContactType.GoSupport;

        /// <summary>
        /// The {0} placeholder receives the Go support name.
        /// </summary>
        public override string SubTitle => string.Format(Text.Format(MeltaVo.Core.Messages.Messages.support_contact_go_subtitle), GoSupportName);

        public override string NoInfoText => Text.Format(MeltaVo.Core.Messages.Messages.support_contact_noinfo_general_label);
    }

    public class BugInfo : SupportContactInfoItem
    {
        /// <summary>
        /// Bug reports always go through the contact form, so OnlineSupport and ContactInfoFound
        /// are true, and the empty strings keep the other channels hidden.
        /// </summary>
        public BugInfo()
        {
            ContactForm = true;
            PhoneNumber = string.Empty;
            TwitterUrl = string.Empty;
            FacebookUrl = string.Empty;
            LinkedInUrl = string.Empty;
        }

        /// <summary>
        /// This is the only subclass that sets the contact type in its constructor chain and
        /// presets every channel field.
        /// </summary>
        public override SupportContactType ContactType => SupportContactType.AppSupport;

        /// <summary>
        /// Empty, because the ContactForm set in the constructor keeps ContactInfoFound true unless
        /// that flag is changed later.
        /// </summary>
        public override string NoInfoText => string.Empty;

        public override string SubTitle => Text.Format(MeltaVo.Core.Messages.Messages.support_action_bug_subtitle);

        /// <summary>
        /// Shares the team name title with the Applicant and Invoice actions.
        /// </summary>
        public override string Title => Text.Format(MeltaVo.Core.Messages.Messages.support_action_team_name);
    }
}
