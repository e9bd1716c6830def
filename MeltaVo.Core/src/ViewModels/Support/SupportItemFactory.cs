/*
 * Builds the messages, actions and reply buttons of a support conversation from server and user
 * replies. The owner passes four click commands at construction, and each button made here is
 * wired to one of them depending on its kind. Message creation runs the reply through
 * CreateAction, which maps its action type to a contact action, a navigation action or nothing,
 * and sets HasAction to match. Contact actions always start with a cancel button, and feedback
 * items receive the user roles that the constructor starts loading in the background. Dummy
 * variants set IsDummy and carry no text, URL or buttons.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.ViewModels.Support
{
	public class SupportItemFactory
    {
        /// <summary>
        /// Resolved once in the constructor and used only to format the localized labels of the
        /// cancel and retry buttons.
        /// </summary>
        private readonly ITextService Text;

        /// <summary>
        /// These commands come from the owner and are shared by reference across every button this
        /// factory makes; which one a button gets depends only on which method created it.
        /// </summary>
        private readonly IMvxAsyncCommand<SupportUserReplyButton> buttonClicked;
        private readonly IMvxAsyncCommand<SupportUserReplyButton> actionCancelButtonClicked;
        private readonly IMvxAsyncCommand<SupportUserReplyButton> actionRetryButtonClicked;
        private readonly IMvxAsyncCommand<SupportUserReplyButton> overflowButtonClicked;

        /// <summary>
        /// Filled by the background task started in the constructor, which is not awaited, so this
        /// stays null until GetCurrentUserRolesAsync completes; a FeedbackInfo built before then
        /// receives null.
        /// </summary>
        private List<UserRole> currentUserRoles;

        public SupportItemFactory(IMvxAsyncCommand<SupportUserReplyButton> buttonClicked,
                                  IMvxAsyncCommand<SupportUserReplyButton> actionCancelButtonClicked,
                                  IMvxAsyncCommand<SupportUserReplyButton> actionRetryButtonClicked,
                                  IMvxAsyncCommand<SupportUserReplyButton> overflowButtonClicked)
		{
            this.buttonClicked = buttonClicked;
            this.actionCancelButtonClicked = actionCancelButtonClicked;
            this.actionRetryButtonClicked = actionRetryButtonClicked;
            this.overflowButtonClicked = overflowButtonClicked;

            Text = DependencyUtils.Resolve<ITextService>();

            _ = Task.Run(async () =>
            {
                currentUserRoles = await DependencyUtils.Resolve<IUserService>().GetCurrentUserRolesAsync();
            });
        }

        public SupportMessage CreateServerMessage (SupportAppReply appReply)
        {
            // CreateAction returns null for action types it does not handle, so HasAction ends up
            // false and the message has no action.
            SupportAction action = CreateAction(appReply);

            SupportMessage message = new SupportMessage()
            {
                MessageText = appReply.MessageText ?? string.Empty,
                UserType = SupportUserType.Server,
                FlowId = appReply.FlowId,
                GACode = appReply.GACode,
                Action = action,
                HasAction = action != null,
                IsDummy = false
            };

            return message;
        }

        /// <summary>
        /// Has no flow id, GA code or action.
        /// </summary>
        public SupportMessage CreateDummyServerMessage()
        {
            SupportMessage message = new SupportMessage()
            {
                UserType = SupportUserType.Server,
                MessageText = string.Empty,
                IsDummy = true
            };

            return message;
        }

        public SupportMessage CreateUserMessage(SupportUserReply userReply)
        {
            SupportAction action = CreateAction(userReply);

            // Differs from a server message only in UserType and in starting in the Appearing
            // state; in both, a null MessageText becomes an empty string.
            SupportMessage message = new SupportMessage()
            {
                MessageText = userReply.MessageText ?? string.Empty,
                UserType = SupportUserType.User,
                State = SupportState.Appearing,
                FlowId = userReply.FlowId,
                GACode = userReply.GACode,
                Action = action,
                HasAction = action != null,
                IsDummy = false
            };

            return message;
        }

        public SupportUserReplyButton CreateButton(SupportUserReply userOption)
        {
            // A reply with Overflow set gets the overflow command and every other reply gets the
            // plain click command; the button keeps the reply's FlowId either way.
            SupportUserReplyButton button = new SupportUserReplyButton()
            {
                ActionText = userOption.ActionText,
                FlowId = userOption.FlowId,
                ClickCommand = userOption.Overflow ? overflowButtonClicked : buttonClicked
            };

            return button;
        }

        public SupportUserReplyButton CreateActionCancelButton()
        {
            // FlowId is fixed at -1 here instead of coming from a reply, and the label is the
            // localized cancel message.
            return new SupportUserReplyButton()
            {
                FlowId = -1,
                ActionText = Text.Format(Messages.Messages.support_action_cancel_button, TextType.Default),
                ClickCommand = actionCancelButtonClicked
            };
        }

        public SupportUserReplyButton CreateContactActionRetryButton(int flowID)
        {
            // Keeps the caller's flow id and the retry command; the label is the localized server
            // error message.
            return new SupportUserReplyButton()
            {
                FlowId = flowID,
                ActionText = Text.Format(MeltaVo.Core.Messages.Messages.support_server_error_action_message, TextType.Default),
                ClickCommand = actionRetryButtonClicked
            };
        }

        public SupportAction CreateAction(SupportBaseReply userReply)
        {
            SupportAction action = null;

            // Example: a reply with ActionType WebAction yields a NavigationAction holding the
            // reply's Url in the Normal state, BugAction yields a ContactAction, and any other
            // type returns null at once.
            switch (userReply.ActionType)
            {
                case SupportActionType.FeedbackAction:
                case SupportActionType.BugAction:
                case SupportActionType.ContactAction:
                    action = CreateContactAction(userReply);
                    break;

                case SupportActionType.RateAction:
                case SupportActionType.UpdateAction:
                case SupportActionType.WebAction:
                case SupportActionType.FileAction:
                    action = new NavigationAction()
                    {
                        ActionType = userReply.ActionType,
                        Url = userReply.Url,
                        IsDummy = false,
                        State = SupportState.Normal
                    };
                    break;

                default:
                    return null;
            }

            return action;
        }

        /// <summary>
        /// Every contact action gets exactly one cancel button. Only bug and feedback actions get
        /// contact items; contact actions get theirs when the contact info arrives.
        /// </summary>
        private ContactAction CreateContactAction(SupportBaseReply userReply)
        {
            ContactAction action = new ContactAction()
            {
                ActionType = userReply.ActionType,
                IsDummy = false,
                Buttons = new List<SupportUserReplyButton>() { CreateActionCancelButton() }
            };

            switch (userReply.ActionType)
            {
                case SupportActionType.BugAction:
                    action.ContactItems = new List<SupportContactInfoItem>() { new BugInfo() };
                    break;

                case SupportActionType.FeedbackAction:
                    action.ContactItems = new List<SupportContactInfoItem>() { new FeedbackInfo(currentUserRoles) };
                    break;
            }

            return action;
        }

        public ContactAction CreateDuplicateContactAction(ContactAction action)
        {
            // The copy keeps MessageId, ActionType and the very same Buttons list instance, so
            // adding or removing a button on one shows in both; ContactItems and State are not
            // carried over.
            return new ContactAction()
            {
                MessageId = action.MessageId,
                ActionType = action.ActionType,
                IsDummy = false,
                Buttons = action.Buttons
            };
        }

        public SupportAction CreateDummyAction(SupportActionType type, int messageId)
        {
            // Unlike CreateAction this never returns null: an unhandled type falls back to a plain
            // SupportAction, and every result has IsDummy set with no Url, buttons or contact
            // items.
            switch (type)
            {
                case SupportActionType.RateAction:
                case SupportActionType.UpdateAction:
                case SupportActionType.WebAction:
                case SupportActionType.FileAction:
                    return new NavigationAction()
                    {
                        ActionType = type,
                        MessageId = messageId,
                        IsDummy = true
                    };
                case SupportActionType.ContactAction:
                case SupportActionType.BugAction:
                case SupportActionType.FeedbackAction:
                    return new ContactAction()
                    {
                        ActionType = type,
                        MessageId = messageId,
                        IsDummy = true
                    };
                default:
                    return new SupportAction()
                    {
                        ActionType = type,
                        MessageId = messageId,
                        IsDummy = true
                    };
            }
        }
    }
}
