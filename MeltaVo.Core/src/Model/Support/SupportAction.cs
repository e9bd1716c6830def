/*
 * Models an action item in a support conversation and derives its title and finished text from its
 * action type and from the completion or error state set on it. SetActionCompleted records the
 * reply status and, for contact actions, the chosen contact item. SetLoadingContactInfoError puts
 * the item into an error state, which wins over completion in FinishedText and, for contact
 * actions, in Title. Text lookups go through an ITextService resolved in the constructor.
 * NavigationAction adds a URL, and ContactAction holds a list of contact items whose replacement
 * marks the item as updated.
 */
using System.Collections.Generic;
using System;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Support
{
    public class SupportAction : SupportConversationItem
    {
        /// <summary>
        /// Set on the first State assignment, so that the first set always flags an update, even
        /// when the value equals the base value.
        /// </summary>
        bool hasStateChanged;
        
        
        
        public List<SupportUserReplyButton> Buttons;
        
        private enum ContactType
        {
            Contact,
            Form
        }
        
        public ITextService Text { get; set; }
        
        string finishedTextKeyTemplate = "support.action.completed.{0}.{1}";
        /// <summary>
        /// Set only by SetCompleteActionFailed and never cleared in this class.
        /// </summary>
        bool _completeActionFailed = false;
        public SupportAction()
        {
            // The text service is resolved once here and used by Title and FinishedText; its
            // public setter lets it be replaced afterwards.
            Text = DependencyUtils.Resolve<ITextService>();
            ConversationItemType = ConversationItemType.Action;
        }

        bool _completed;
        SupportReplyType _completionStatus;
        SupportContactInfoItem _completedContactActionItem;
        bool _error;
        string _errorText;
        
        public string Title
        {
            get
            {
                // Bug and feedback actions always show the team name. Contact actions show the
                // error title first, then, after completion, either a canceled title for a
                // Negative reply or the chosen contact item's title. Any other case gives an empty
                // string.
                switch (ActionType)
                {
                    case SupportActionType.BugAction:
                    case SupportActionType.FeedbackAction:
	                    return Text.Format(MeltaVo.Core.Messages.Messages.support_action_team_name);
                    case SupportActionType.ContactAction:
                        if (_error)
                        {
                            return Text.Format(MeltaVo.Core.Messages.Messages.support_contact_error_title);
                        }
                        if (_completed)
                        {
                            // SetActionCompleted rejects a null contact item for ContactAction
                            // unless the status is Negative, so the non-negative branch can read
                            // its Title.
                            return _completionStatus == SupportReplyType.Negative
                                ? Text.Format("support.contact.canceled.title")
                                : _completedContactActionItem.Title;
                        }
                        return string.Empty;
                        
                }
                return string.Empty;
            }
        }

        public bool Completed
        {
            get
            {
                // An error counts as completed, so callers see a failed contact info load as a
                // finished action.
                return  _completed || _error;
            }
        }
        
        public string FinishedText
        {
            get
            {
                // Returns empty while the action is neither completed nor errored; the error text
                // wins when both are set.
                if (!_completed && !_error)
                {
                    return string.Empty;
                }

                if (_error)
                {
                    return _errorText;
                }

                var completedTextKey = string.Empty;
                switch (ActionType)
                {
                    case SupportActionType.ContactAction:
                    case SupportActionType.BugAction:
                    case SupportActionType.FeedbackAction:
                        // The key is built from the action type and the reply status, and its dots
                        // are replaced with underscores. For example, ContactAction with Positive gives
                        // support_action_completed_ContactAction_Positive.
                        completedTextKey = string.Format(finishedTextKeyTemplate, ActionType.ToString(), _completionStatus.ToString()).Replace(".", "_");
                        return Text.Get(completedTextKey);
                }
                // Action types outside the three listed get no finished text.
                return string.Empty;
            }
        }

        public override SupportState State
        {
            get
            {
                return base.State;
            }
            set
            {
                // Flags HasBeenUpdated on the first assignment and on every later change of value;
                // setting the same value again leaves the flag as it is.
                if (!hasStateChanged || base.State != value)
                {
                    HasBeenUpdated = true;
                    hasStateChanged = true;
                }
                base.State = value;
            }
        }

        public SupportActionType ActionType { get; set; }
        
        public void SetActionCompleted(SupportReplyType status, SupportContactInfoItem supportInfo = null)
        {
            // Only a contact action completed with a non-Negative status needs the contact item.
            // For example, ContactAction with Negative and null succeeds, while ContactAction with
            // Positive and null throws.
            if (ActionType == SupportActionType.ContactAction && status != SupportReplyType.Negative && supportInfo == null)
            {
                throw new ArgumentNullException($"Completing a contact action with a status other than negative requires a support Info object and an action type. One of these was null/none.\nSupport info: {supportInfo}");
            }
            
            // Completing again overwrites the previous status and contact item.
            _completed = true;
            _completionStatus = status;
            _completedContactActionItem = supportInfo;
            HasBeenUpdated = true;
        }

        public void SetCompleteActionFailed()
        {
            _completeActionFailed = true;
        }

        public bool CompleteActionFailed
        {
            get { return _completeActionFailed; }
        }

        public bool Error
        {
            get
            {
                return _error;
            }
        }

        /// <summary>
        /// Unlike SetActionCompleted, this does not set HasBeenUpdated.
        /// </summary>
        public void SetLoadingContactInfoError(string errorText)
        {
            _error = true;
            _errorText = errorText; 

        } 

        public int MessageId { get; set; }
    }

    public class NavigationAction : SupportAction
    {
        public string Url { get; set; }

        public NavigationAction() : base()
        {
            Url = string.Empty;
        }
    }

    public class ContactAction : SupportAction
    {
        private List<SupportContactInfoItem> _contactItems;
        
        public List<SupportContactInfoItem> ContactItems
        {
            get { return _contactItems; }
            set
            {
                // Replacing the list marks the item as updated; adding to the existing list does
                // not.
                _contactItems = value;
                HasBeenUpdated = true;
            }
        }
        public ContactAction() : base()
        {
            // Starts with an empty list rather than null.
            _contactItems = new List<SupportContactInfoItem>();
        }
    }

	public class CompletedActionData
	{
		public string Title { get; set; }
		public string SubTitle { get; set; }
    }

    public class ErrorActionData
	{
    	public string Title { get; set; }
		public string SubTitle { get; set; }
    }
}
