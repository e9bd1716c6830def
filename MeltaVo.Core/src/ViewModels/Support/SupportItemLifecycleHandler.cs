/*
 * Runs a scripted support chat in which messages, actions and reply buttons are shown in a paced
 * order. Replies from the support service are first placed in staging queues. Timer callbacks from
 * the timing handler and animation-finished reports from the view then move them into the
 * published immutable lists. Each message or action gets its next SupportState from one of three
 * finite state machines, driven by the event ids below. Dummy items stand in as typing
 * placeholders, and the real item later takes over their id. The published lists are read and
 * assigned under one lock, and events tell the view to refresh. LoadInitialData starts the
 * exchange, OnVisibilityChanged pauses or resumes the timers, and Dispose releases them.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Helpers;
using MeltaVo.Core.Managers;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support.FiniteStateMachines;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MeltaVo.Core.ViewModels.Support
{
    public class SupportItemLifecycleHandler : INotifyPropertyChanged
    {
        /// <summary>
        /// Event ids passed as the id argument of GetNextState. Each machine is built with the
        /// subset of ids it reacts to, so keeping the values distinct lets a machine tell the
        /// events apart.
        /// </summary>
        private const int animationFinishedId = 0;
        private const int timerFinishedId = 1;
        private const int buttonClickedId = 2;
        private const int actionCompletedId = 3;

        /// <summary>
        /// Both error texts are formatted again on every read rather than cached, so each use goes
        /// through the text service afresh.
        /// </summary>
        private string _serverGenericErrorMessageText { get => Text.Format(Messages.Messages.support_server_error_generic_message); }
        private string _serverNoInternetErrorMessageText { get => Text.Format(Messages.Messages.support_server_error_nointernet_message); }

        private bool _IsLoaderVisible;
        /// <summary>
        /// Bound by the view to show a loader while a form, bug report or feedback is being
        /// submitted. The setter raises PropertyChanged on every assignment, even when the value
        /// does not change.
        /// </summary>
        public bool IsLoaderVisible
        {
            get => _IsLoaderVisible;
            set
            {
                _IsLoaderVisible = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Resolved once in the constructor through DependencyUtils. Only the user service is
        /// resolved later, per call, inside HasValidEmail.
        /// </summary>
        private ISupportService SupportService;
        private ITextService Text;
        private IAppInteraction AppInteraction;
        private IAnalyticsService AnalyticsService;
        /// <summary>
        /// Owns the pacing timers and calls back into the four OnTrigger handlers, which are the
        /// only places that release staged server messages, actions and buttons.
        /// </summary>
        private SupportTimingLogicHandler timingHandler;
        private SupportItemFactory supportItemFactory;
        /// <summary>
        /// Each machine maps a current state plus an event id to the next state: one for server
        /// messages, one for user messages and one for contact-style actions.
        /// </summary>
        private ServerMessageFiniteStateMachine serverMessageFiniteStateMachine;
        private UserMessageFiniteStateMachine userMessageFiniteStateMachine;
        private ContactActionFiniteStateMachine contactActionFiniteStateMachine;
        
        /// <summary>
        /// True while the newest server item is a dummy placeholder that has finished appearing.
        /// OnTriggerNextServerMessage then replaces it in place instead of appending, and clears
        /// the flag afterwards.
        /// </summary>
        private bool serverMessageIsTyping;
        /// <summary>
        /// Same role as serverMessageIsTyping but for action placeholders. It is set in
        /// HandleActionAppearFinished and cleared in OnTriggerNextAction.
        /// </summary>
        private bool actionIsTyping;

        /// <summary>
        /// Flow id of the last user message that had no action. It is sent as the related flow id
        /// when a contact form is submitted.
        /// </summary>
        private int currentUserQuestionFlowId;
        /// <summary>
        /// Options the user may currently choose. ExecuteButtonClicked looks up the clicked
        /// button's FlowId here, so a button whose FlowId is not in this list does nothing.
        /// </summary>
        private List<SupportUserReply>? currentUserReplies;
        /// <summary>
        /// Contact target and channel of the contact action in progress. ExecuteContactAction sets
        /// them, and ExecuteActionCompleted passes the item to SetActionCompleted and then resets
        /// both.
        /// </summary>
        private SupportContactInfoItem? currentContactItem;
        private SupportContactActionType currentContactActionType;

        /// <summary>
        /// Guards every read and assignment of the five published list fields. Because the lists
        /// are immutable, a reader holds a snapshot that later assignments do not change.
        /// </summary>
        private object _itemsLock = new object();

        private const string logCategory = "SupportLifecycleHandler";

        /// <summary>
        /// Platform callbacks: open a URL, try to place a call (false means the call could not
        /// start), and run code on the main thread.
        /// </summary>
        private Action<string> navigateToUrlAction;
        private Func<string, bool> tryToCallAction;
        private Action<Action> invokeOnMainThreadAction;

        /// <summary>
        /// Published state. Each change assigns a whole new list through the matching property
        /// rather than mutating the current one.
        /// </summary>
        private ImmutableList<SupportUserReplyButton> _buttons;
        private ImmutableList<SupportMessage> _userMessages;
        private ImmutableList<SupportMessage> _serverMessages;
        private ImmutableList<SupportAction> _actions;
        private ImmutableList<SupportConversationItem> _conversationItems;

        /// <summary>
        /// Items received from the service but not yet shown. Buttons are kept in a list because
        /// OnTriggerButtons releases all of them at once, while messages and actions leave their
        /// queues one at a time.
        /// </summary>
        private List<SupportUserReplyButton> staggeredButtons;
        private Queue<SupportAction> staggeredActions;
        private Queue<SupportMessage> staggeredServerMessages;
        private Queue<SupportMessage> staggeredUserMessages;

        /// <summary>
        /// Set once a staged action has what it needs to be shown: contact info loaded or failed,
        /// or a bug or feedback placeholder added. SetActionTimerIfNecessary requires it together
        /// with actionIsTyping and a non-empty action queue.
        /// </summary>
        private bool actionReady;

        /// <summary>
        /// Resolves services, builds the four button commands, and wires the timer callbacks and
        /// state machines. Any list argument left null becomes an empty list, so the published
        /// properties never return null. The staging queues always start empty, even when earlier
        /// lists are passed in.
        /// </summary>
        public SupportItemLifecycleHandler(
            Action<string> navigateToUrlAction,
            Func<string, bool> tryToCallAction,
            Action<Action> invokeOnMainThreadAction,
            ImmutableList<SupportUserReplyButton>? buttons = null,
            ImmutableList<SupportMessage>? userMessages = null,
            ImmutableList<SupportMessage>? serverMessages = null,
            ImmutableList<SupportAction>? actions = null,
            ImmutableList<SupportConversationItem>? conversationItems = null)
        {
            SupportService = DependencyUtils.Resolve<ISupportService>();
            Text = DependencyUtils.Resolve<ITextService>();
            AppInteraction = DependencyUtils.Resolve<IAppInteraction>();
            AnalyticsService = DependencyUtils.Resolve<IAnalyticsService>();

            this.navigateToUrlAction = navigateToUrlAction;
            this.tryToCallAction = tryToCallAction;
            this.invokeOnMainThreadAction = invokeOnMainThreadAction;

            // The factory attaches these commands to the buttons it creates: plain replies, action
            // cancel, contact-info retry and overflow.
            MvxAsyncCommand<SupportUserReplyButton> buttonClickedCommand = new MvxAsyncCommand<SupportUserReplyButton>(button => ExecuteButtonClicked(button));
            MvxAsyncCommand<SupportUserReplyButton> actionCancelCommand = new MvxAsyncCommand<SupportUserReplyButton>(ExecuteActionCancelButtonClicked);
            MvxAsyncCommand<SupportUserReplyButton> contactActionRetryCommand = new MvxAsyncCommand<SupportUserReplyButton>(ExecuteContactActionRetryButtonClicked);
            MvxAsyncCommand<SupportUserReplyButton> overflowCommand = new MvxAsyncCommand<SupportUserReplyButton>(button => ExecuteOverflowButtonClicked(button));
            // Argument order matters: next server message, server message disappear, buttons, next
            // action.
            timingHandler = new SupportTimingLogicHandler(OnTriggerNextServerMessage, OnTriggerDisappearServerMessage, OnTriggerButtons, OnTriggerNextAction);
            supportItemFactory = new SupportItemFactory(buttonClickedCommand, actionCancelCommand, contactActionRetryCommand, overflowCommand);

            serverMessageFiniteStateMachine = new ServerMessageFiniteStateMachine(animationFinishedId, timerFinishedId);
            userMessageFiniteStateMachine = new UserMessageFiniteStateMachine(animationFinishedId, buttonClickedId);
            contactActionFiniteStateMachine = new ContactActionFiniteStateMachine(animationFinishedId, actionCompletedId, timerFinishedId);

            if (buttons != null)
            {
                _buttons = buttons;
            }
            else
            {
                _buttons = ImmutableList.Create<SupportUserReplyButton>();
            }

            if (userMessages != null)
            {
                _userMessages = userMessages;
            }
            else
            {
                _userMessages = ImmutableList.Create<SupportMessage>();
            }

            if (serverMessages != null)
            {
                _serverMessages = serverMessages;
            } 
            else
            {
                _serverMessages = ImmutableList.Create<SupportMessage>();
            }

            if (actions != null)
            {
                _actions = actions;
            } else
            {
                _actions = ImmutableList.Create<SupportAction>();
            }
            
            if (conversationItems != null)
            {
                _conversationItems = conversationItems;
            }
            else
            {
                _conversationItems = ImmutableList.Create<SupportConversationItem>();
            }

            staggeredServerMessages = new Queue<SupportMessage>();
            staggeredUserMessages = new Queue<SupportMessage>();
            staggeredActions = new Queue<SupportAction>();
            staggeredButtons = new List<SupportUserReplyButton>();
        }
        /// <summary>
        /// With a start reply, it seeds currentUserReplies with only that reply and simulates a
        /// click with its FlowId. That runs the normal click path (user message, analytics
        /// suppressed, next-step request), and the dummy server placeholder is added afterwards.
        /// Without a start reply, it adds the placeholder first and asks the service for flow 0.
        /// </summary>
        public async Task LoadInitialData(SupportUserReply? startSupportUserReply = null)
        {
            SupportMessage dummyServerMessage = supportItemFactory.CreateDummyServerMessage();

            if (startSupportUserReply != null)
            {
                currentUserReplies = new List<SupportUserReply>
                {
                    startSupportUserReply
                };
                await ExecuteButtonClicked(new SupportUserReplyButton
                {
                    FlowId = startSupportUserReply.FlowId
                }, analyticsSendInQuickSupportDialog: true);
                AddServerMessage(dummyServerMessage);
            }
            else
            {
                AddServerMessage(dummyServerMessage);
                await GetNextSupportStepAsync(0, null);
            }
        }
        /// <summary>
        /// Finds the last current reply whose FlowId matches the button; with no replies or no
        /// match it does nothing. The reply becomes a user message, which is staged along with its
        /// action if it has one. Buttons are cleared so no second choice can be made. A reply
        /// without an action fetches the next step for its flow. A contact action fetches contact
        /// info. Other action types fetch nothing and wait in the action queue.
        /// </summary>
        public async Task ExecuteButtonClicked(SupportUserReplyButton lastUserReplyButton, bool analyticsSendInQuickSupportDialog = false)
        {
            if (currentUserReplies != null && currentUserReplies.Count > 0)
            {
                // LastOrDefault picks the newest duplicate. For example, with replies of FlowIds
                // 4, 7, 7, a click on 7 uses the third reply.
                SupportUserReply? userReply = currentUserReplies.LastOrDefault(x => x.FlowId == lastUserReplyButton.FlowId);
                if (userReply != null)
                {
                    SupportMessage userMessage = supportItemFactory.CreateUserMessage(userReply);
                    staggeredUserMessages.Enqueue(userMessage);
                    if (userMessage.HasAction)
                    {
                        staggeredActions.Enqueue(userMessage.Action!);
                    }
                    // Must follow the Enqueue above: when no user message is shown yet,
                    // OnNewUserMessage dequeues and shows the message straight away.
                    OnNewUserMessage();

                    Buttons = Buttons.Clear();
                    RaiseNewItemAdded();

                    if (!analyticsSendInQuickSupportDialog)
                    {
                        AnalyticsService.SendEvent(AnalyticsEvents.event_submit_help_response, new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_response_text, userReply.ActionText },
                            { AnalyticsEvents.parameter_response_category, userReply.GACode.ToString() }
                        });
                    }

                    if (!userMessage.HasAction)
                    {
                        // Remembered so that a later contact form can be submitted with the
                        // question it relates to.
                        currentUserQuestionFlowId = userMessage.FlowId;
                        await GetNextSupportStepAsync(userMessage.FlowId, userReply);
                    } 
                    else if (userMessage.Action!.ActionType == SupportActionType.ContactAction)
                    {
                        await GetContactInfoForActionAsync(userMessage.FlowId);
                    }
                } 
            }
        }

        /// <summary>
        /// Reloads the options from the service cache and shows them immediately, bypassing the
        /// button staging and timer. A null or empty cache restarts the conversation through
        /// LoadInitialData.
        /// </summary>
        private async Task ExecuteOverflowButtonClicked(SupportUserReplyButton button)
        {
            currentUserReplies = SupportService.GetNextUserOptionsFromCache();

            if (currentUserReplies == null || currentUserReplies.Count == 0)
            {
                await LoadInitialData(null);
            }
            else
            {
                List<SupportUserReplyButton> buttons = new List<SupportUserReplyButton>();
                foreach (var userOption in currentUserReplies)
                {
                    buttons.Add(supportItemFactory.CreateButton(userOption));
                }

                AddButtons(buttons);
            }
        }

        /// <summary>
        /// Called by the view when a message animation ends. The id is looked up in
        /// ConversationItems, and unknown ids or non-message items are ignored. States Hidden and
        /// Normal are logged and ignored because no animation runs in them. User types other than
        /// Server and User fall through the switch without effect.
        /// </summary>
        public void ExecuteAnimationFinished(SupportState currentState, int id)
        {
            // Only messages can receive an animation finish event
            SupportMessage? message = ConversationItems.FirstOrDefault(x => x.Id == id) as SupportMessage;

            if (message != null)
            {
                if (currentState == SupportState.Hidden || currentState == SupportState.Normal)
                {
                    LogTrace.TaggedTrace(logCategory, $"Animation should not be able to be finished in state {currentState}: there should be no animation");
                    return;
                }

                switch (message.UserType)
                {
                    case SupportUserType.Server:
                        HandleServerMessageAnimationFinished(serverMessage: message);
                        break;
                    case SupportUserType.User:
                        HandleUserMessageAnimationFinished(userMessage: message);
                        break;
                }
            }
        }

        /// <summary>
        /// Advances the message with animationFinishedId, then reacts to the state that just ended.
        /// The switch uses the value captured before the assignment, not the new state.
        /// </summary>
        private void HandleServerMessageAnimationFinished(SupportMessage serverMessage)
        {
            SupportState state = serverMessage.State;
            SupportState nextState = serverMessageFiniteStateMachine.GetNextState(currentState: state, id: animationFinishedId);
            serverMessage.State = nextState;

            RaiseConversationItemsUpdated();

            switch (state)
            {
                case SupportState.Appearing:
                    HandleAppearFinishedForServerMessage(serverMessage);
                    break;
                case SupportState.Disappearing:
                    // After a server message has disappeared, a fresh dummy placeholder takes its
                    // slot so that the next staged message has something to replace.
                    SupportMessage dummyMessage = supportItemFactory.CreateDummyServerMessage();
                    AddServerMessage(dummyMessage);
                    break;
                case SupportState.Updating:
                case SupportState.Updated:
                    HandleUpdatingFinishedForServerMessage(serverMessage);
                    break;
            }
        }

        /// <summary>
        /// Same pattern as the server handler. When an appearance ends, the message's action or the
        /// server disappear timer continues the flow. When a disappearance ends, the next staged
        /// user message is shown.
        /// </summary>
        private void HandleUserMessageAnimationFinished(SupportMessage userMessage)
        {
            SupportState currentState = userMessage.State;
            SupportState nextState = userMessageFiniteStateMachine.GetNextState(currentState: currentState, id: animationFinishedId);
            userMessage.State = nextState;

            RaiseConversationItemsUpdated();

            switch (currentState)
            {
                case SupportState.Appearing:
                    HandleAppearFinishedForUserMessage(userMessage);

                    break;
                case SupportState.Disappearing:
                    // User message has been removed, now add waiting server message using the flow id of the *next* question
                    // It's possible we don't have a next question: if the user option doesn't lead to another server message
                    // e.g She presses "Bye", this will trigger the bot to send ":( thanks... goodbye for now!"
                    // But we won't ask for more questions from server so a new user question will never be received
                    if (staggeredUserMessages.Count > 0)
                    {
                        var staggeredUserMessage = staggeredUserMessages.Dequeue();
                        AddUserMessage(staggeredUserMessage);
                    }
                    break;
            }
        }

        /// <summary>
        /// Called by the view when an action animation ends. The state passed in, not action.State,
        /// selects the branch. A finished disappear animation removes the action from both lists
        /// without consulting the state machine.
        /// </summary>
        public void ExecuteActionAnimationFinished(SupportState currentState, int id)
        {
            SupportAction? action = Actions.FirstOrDefault(x => x.Id == id);

            if (action != null)
            {
                
                // If the action had been cancelled, remove it from the conversation items and actions list now that the disappear animation is completed
                if (currentState == SupportState.Disappearing)
                {
                    Actions = Actions.Remove(action);
                    ConversationItems = ConversationItems.Remove(action);
                    return;
                }

                // Get the action's next state from the finite state machine that handles contact actions
                // animationFinishedId triggers entering the next state after an animation finishes (state to state transition)
                SupportState nextState = contactActionFiniteStateMachine.GetNextState(currentState: currentState, id: animationFinishedId);
                action.State = nextState;

                RaiseConversationItemsUpdated();

                switch (currentState)
                {
                    case SupportState.Appearing:
                        HandleActionAppearFinished(action);

                        break;
                    case SupportState.Updating:
                    case SupportState.Updated:
                        // Buttons carried by the action (for example retry and cancel after a
                        // contact-info error) are shown directly here rather than through the
                        // staged button timer.
                        if (action.Buttons.Count > 0)
                        {
                            AddButtons(action.Buttons);
                        }

                        break;
                    default:
                        // if a disappear animation completes we should have already returned, we don't do anything else after a disappear animation has finished
                        LogTrace.TaggedTrace(logCategory, $"Invalid state for action; state: {currentState}");
                        break;
                }
            }
        }

        /// <summary>
        /// Runs an action the user tapped, or that OnTriggerNextAction launched. Bug and feedback
        /// actions take the first contact item, show the loader and submit on a background task
        /// without awaiting it. Their result comes back through HandleActionExecuted or
        /// HandleActionExecutedError. Any action type not listed throws ArgumentException.
        /// </summary>
        public void ExecuteAction(SupportAction action, SupportContactInfoItem? contactInfoItem, SupportContactActionType contactActionType)
        {
            RaiseConversationItemsUpdated();

            switch (action.ActionType)
            {
                case SupportActionType.RateAction:
                case SupportActionType.UpdateAction:
                case SupportActionType.WebAction:
                case SupportActionType.FileAction:
                    NavigationAction? navigateAction = action as NavigationAction;
                    ExecuteNavigateAction(navigateAction!);
                    break;
                case SupportActionType.ContactAction:
                    ExecuteContactAction(action, contactInfoItem!, contactActionType);
                    break;
                case SupportActionType.BugAction:
                    IsLoaderVisible = true;
                    ContactAction? bugAction = action as ContactAction;
                    BugInfo? bugInfo = bugAction!.ContactItems[0] as BugInfo;
                    Task.Run(async () => await SubmitBugReportAsync(bugInfo!));
                    break;
                case SupportActionType.FeedbackAction:
                    IsLoaderVisible = true;
                    ContactAction? feedbackAction = action as ContactAction;
                    FeedbackInfo? feedbackInfo = feedbackAction!.ContactItems[0] as FeedbackInfo;
                    Task.Run(async () => await SubmitFeedbackFormAsync(feedbackInfo!));
                    break;
                default:
                    throw new ArgumentException($"Invalid action type: {action.ActionType}");
            }
        }

        /// <summary>
        /// With a URL, control leaves for the platform, and HandleComeBackFromNavigateAction later
        /// completes the action as Positive. Without a URL, the action is completed at once as an
        /// Error, on a background task.
        /// </summary>
        private void ExecuteNavigateAction(NavigationAction action)
        {
            if (!string.IsNullOrEmpty(action.Url))
            {
                navigateToUrlAction.Invoke(action.Url);
            } else
            {
                Task.Run(async () => await ExecuteActionCompleted(SupportReplyType.Error, action.MessageId));
            }
        }

        /// <summary>
        /// Throws when the item is null or the type is None. The item and type are stored first so
        /// that ExecuteActionCompleted can record them. Social types open their URL only when it is
        /// non-empty; otherwise nothing happens. A call that has no number or that tryToCallAction
        /// reports as not started completes the action as an Error. A form shows the loader and
        /// submits in the background with the remembered question flow id.
        /// </summary>
        private void ExecuteContactAction(SupportAction action, SupportContactInfoItem contactInfoItem, SupportContactActionType contactActionType)
        {
            if (contactInfoItem == null || contactActionType == SupportContactActionType.None)
            {
                throw new ArgumentException($"Contact item and contact action type are required for executing a contact action, but at least one of them was not provided.\nContact time was {contactInfoItem}; action type was {contactActionType}");
            }

            currentContactItem = contactInfoItem;
            currentContactActionType = contactActionType;

            switch (contactActionType)
            {
                case SupportContactActionType.Twitter:
                    if (!string.IsNullOrEmpty(contactInfoItem.TwitterUrl))
                    {
                        navigateToUrlAction.Invoke(contactInfoItem.TwitterUrl);
                    }
                    break;
                case SupportContactActionType.Facebook:
                    if (!string.IsNullOrEmpty(contactInfoItem.FacebookUrl))
                    {
                        navigateToUrlAction.Invoke(contactInfoItem.FacebookUrl);
                    }
                    break;
                case SupportContactActionType.LinkedIn:
                    if (!string.IsNullOrEmpty(contactInfoItem.LinkedInUrl))
                    {
                        navigateToUrlAction.Invoke(contactInfoItem.LinkedInUrl);
                    }
                    break;
                case SupportContactActionType.Call:
                    if (string.IsNullOrEmpty(contactInfoItem.PhoneNumber) ||
                        !tryToCallAction.Invoke(contactInfoItem.PhoneNumber!))
                    {
                        Task.Run(async () => await ExecuteActionCompleted(SupportReplyType.Error, action.MessageId));
                    }
                    break;
                case SupportContactActionType.Form:
                    IsLoaderVisible = true;

                    Task.Run(async () => await SubmitContactFormAsync(contactInfoItem, relatedFlowId: currentUserQuestionFlowId));
                    break;
            }
        }

        /// <summary>
        /// Clears the buttons and completes the newest action as a cancellation. If an earlier
        /// submit of that action failed (CompleteActionFailed), the result is NegativeWithMessage
        /// instead of Negative. With no actions, only the buttons are cleared.
        /// </summary>
        public async Task ExecuteActionCancelButtonClicked(SupportUserReplyButton actionButton)
        {
            Buttons = Buttons.Clear();

            if (Actions.Count > 0)
            {
                SupportAction action = Actions.LastOrDefault()!;
                RaiseConversationItemsUpdated();

                SupportReplyType replyType = action.CompleteActionFailed ? SupportReplyType.NegativeWithMessage : SupportReplyType.Negative;
                await ExecuteActionCompleted(replyType, action.MessageId);
            }
        }

        /// <summary>
        /// For a contact action, it duplicates the newest action with a single cancel button,
        /// attaches it to the owning message and stages it. It then adds a dummy contact
        /// placeholder tied to the same message and requests contact info again for the retry
        /// button's FlowId. Any other case restarts the conversation.
        /// </summary>
        public async Task ExecuteContactActionRetryButtonClicked(SupportUserReplyButton button)
        {
            Buttons = Buttons.Clear();

            if (Actions.Count > 0 && Actions.LastOrDefault() is ContactAction contactAction)
            {
                // Create a new contact action and mark it as not complete, with new child objects so it can display the loader
                // and enqueue it to be displayed. This will make it the last conversation item and mark it as the new current action
                ContactAction newAction = supportItemFactory.CreateDuplicateContactAction(contactAction);
                newAction.Buttons = new List<SupportUserReplyButton> { supportItemFactory.CreateActionCancelButton() };
                SupportMessage? message = ConversationItems.FirstOrDefault(x => x.Id == newAction.MessageId) as SupportMessage;
                if (message != null)
                {
                    message.Action = newAction;
                    staggeredActions.Enqueue(newAction);
                }

                SupportAction dummyAction = supportItemFactory.CreateDummyAction(SupportActionType.ContactAction, contactAction.MessageId);
                // The placeholder goes through the normal appear path, so HandleNewContactInfo or
                // HandleContactInfoFailed will find the duplicated action at the head of the
                // queue.
                AddAction(dummyAction);
                await GetContactInfoForActionAsync(button.FlowId);
            } else
            {
                await LoadInitialData();
            }
        }

        /// <summary>
        /// Finishes the action owned by the message with this id; a missing message or a message
        /// without an action is only logged. Analytics go out only for Normal, Positive and
        /// Negative, so Error and NegativeWithMessage send nothing. The action's new state comes
        /// from the contact machine with actionCompletedId, and the conversation then asks the
        /// service for the next step for the message's flow, passing the result.
        /// </summary>
        private async Task ExecuteActionCompleted(SupportReplyType resultStatus, int messageId)
        {
            SupportMessage? message = ConversationItems.FirstOrDefault(x => x.Id == messageId) as SupportMessage;
            if (message == null)
            {
                LogTrace.TaggedTrace(logCategory, $"Execute action called with invalid Message Id: Id was {messageId}; there are no message with that Id");
                return;
            }

            SupportAction? action = message.Action;
            if (action == null)
            {
                LogTrace.TaggedTrace(logCategory, $"Execute action called with invalid Id: Id was {messageId}; the message with this Id has no action");
                return;
            }

            if (resultStatus == SupportReplyType.Normal || resultStatus == SupportReplyType.Positive)
            {
                AnalyticsService.SendEvent(AnalyticsEvents.event_submit_help_contact_form_success, new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_response_category, message.GACode.ToString() }
                });
            }
            else if (resultStatus == SupportReplyType.Negative)
            {
                AnalyticsService.SendEvent(AnalyticsEvents.event_cancel_help_get_in_touch, new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_response_category, message.GACode.ToString() }
                });
            }

            Buttons = Buttons.Clear();

            // The result is handed to the machine before the transition is requested, so the
            // result is available when GetNextState picks the next state.
            contactActionFiniteStateMachine.ResultStatus = resultStatus;
            SupportState nextState = contactActionFiniteStateMachine.GetNextState(currentState: action.State, id: actionCompletedId);

            if (nextState == SupportState.Finished)
            {
                // If we've finished the action set the result
                action.SetActionCompleted(resultStatus, currentContactItem);
            }

            // Set action state to updating which will trigger the updating animation
            action.State = nextState;

            RaiseConversationItemsUpdated();

            currentContactItem = null;
            currentContactActionType = SupportContactActionType.None;

            // Starts the timer that makes the current server message disappear, clearing space
            // before the next step's messages arrive.
            timingHandler?.SetTimerForNextServerDisappear(string.Empty, false);

            await GetNextSupportStepAsync(message.FlowId, null, resultStatus);
        }

        /// <summary>
        /// Once a user message is fully shown, its action takes over. Without an action, the server
        /// disappear timer starts, and the user's text is passed along with afterUserMessage set.
        /// </summary>
        private void HandleAppearFinishedForUserMessage(SupportMessage userMessage)
        {
            if (userMessage.HasAction)
            {
                HandleMessageHasAction(userMessage);
            }
            else
            {
                timingHandler?.SetTimerForNextServerDisappear(userMessage.MessageText, afterUserMessage: true);
            }
        }

        private void HandleAppearFinishedForServerMessage(SupportMessage serverMessage)
        {
            // The OR keeps an earlier true value. If the service replied before the placeholder
            // finished appearing, no timer was started then, so it starts here.
            serverMessageIsTyping = serverMessage.IsDummy || serverMessageIsTyping;
            SetNextServerMessageTimerIfNecessary();
        }

        /// <summary>
        /// Checks one thing after a server message finishes updating, in priority order: more
        /// messages (start the disappear timer), then buttons, then actions. Only the first match
        /// runs.
        /// </summary>
        private void HandleUpdatingFinishedForServerMessage(SupportMessage serverMessage)
        {
            if (staggeredServerMessages.Count > 0)
            {
                timingHandler?.SetTimerForNextServerDisappear(string.Empty, false);
            }
            else if (staggeredButtons.Count > 0)
            {
                timingHandler?.SetTimerForButtons();
            }
            else if (staggeredActions.Count > 0)
            {
                // This relies on serverMessage having an Action, because HandleMessageHasAction
                // dereferences it.
                HandleMessageHasAction(serverMessage);
            }
        }

        /// <summary>
        /// Requires message.Action to be non-null. A contact action gets a placeholder but is not
        /// ready until contact info arrives. Bug and feedback actions need nothing fetched, so
        /// their placeholder is marked ready at once. Other types get no placeholder; the action
        /// timer starts immediately, and OnTriggerNextAction launches them.
        /// </summary>
        private void HandleMessageHasAction(SupportMessage message)
        {
            if (message.Action!.ActionType == SupportActionType.ContactAction)
            {
                SupportAction dummyAction = supportItemFactory.CreateDummyAction(message.Action.ActionType, message.Id);
                AddAction(dummyAction);
            }
            else if (message.Action.ActionType == SupportActionType.BugAction || message.Action.ActionType == SupportActionType.FeedbackAction)
            {
                SupportAction dummyAction = supportItemFactory.CreateDummyAction(message.Action.ActionType, message.Id);
                AddAction(dummyAction);
                actionReady = true;
            }
            else 
            {
                timingHandler?.SetTimerForAction();
            }
        }

        /// <summary>
        /// Marks that an action placeholder is now on screen and starts the action timer if the
        /// action's data is already there. For example, if contact info arrived before this
        /// animation ended, HandleNewContactInfo could not start the timer, so it starts here. The
        /// readiness flag is then reset for the next action.
        /// </summary>
        private void HandleActionAppearFinished(SupportAction action)
        {
            actionIsTyping = action.IsDummy || actionIsTyping;
            SetActionTimerIfNecessary();
            actionReady = false;
        }

        /// <summary>
        /// This is not IDisposable.Dispose, since the class implements only INotifyPropertyChanged.
        /// Owners must call it directly to release the timers.
        /// </summary>
        public void Dispose()
        {
            timingHandler?.Dispose();
        }

        /// <summary>
        /// Hiding pauses every pacing timer and showing resumes them. Staged items stay queued in
        /// the meantime.
        /// </summary>
        public void OnVisibilityChanged(bool visible)
        {
            if (visible)
            {
                timingHandler?.ResumeAllTimers();
            }
            else
            {
                timingHandler?.PauseAllTimers();
            }
        }

        /// <summary>
        /// Completes the action that sent the user out of the app. OnTriggerNextAction only peeks
        /// navigation actions, so the launched one is still at the head of the queue and is
        /// dequeued here. A dequeued action of any other type just leaves the queue. With nothing
        /// staged, the newest contact action is completed as Positive. Otherwise, if nothing is
        /// pending, the conversation restarts from flow 0.
        /// </summary>
        public void HandleComeBackFromNavigateAction()
        {
            if (staggeredActions.Count > 0)
            {
                var action = staggeredActions.Dequeue();

                if (action.ActionType == SupportActionType.WebAction ||
                    action.ActionType == SupportActionType.RateAction ||
                    action.ActionType == SupportActionType.FileAction ||
                    action.ActionType == SupportActionType.UpdateAction)
                {
                    Task.Run(async () => await ExecuteActionCompleted(SupportReplyType.Positive, action.MessageId));
                    return;
                }
            }
            else if (Actions.Count > 0)
            {
                var action = Actions.LastOrDefault()!;
                if (action.ActionType == SupportActionType.ContactAction)
                {
                    Task.Run(async () => await ExecuteActionCompleted(SupportReplyType.Positive, action.MessageId));
                    return;
                }
            }

            // Restart happens only when no buttons are showing and the newest action, if any, is
            // Completed. Zero actions also qualifies.
            if (Buttons.Count == 0 && (Actions.Count == 0 || Actions.LastOrDefault()!.Completed))
            {
                Task.Run(async () => await GetNextSupportStepAsync(0, null));
                timingHandler?.SetTimerForNextServerDisappear(string.Empty, afterUserMessage: true);
            }
        }

        /// <summary>
        /// Every assignment raises ConversationItemsUpdated while the lock is still held, so
        /// handlers of that event run inside the lock.
        /// </summary>
        public ImmutableList<SupportConversationItem> ConversationItems
        {
            get
            {
                lock (_itemsLock)
                {
                    return _conversationItems;
                }
            }
            private set
            {
                lock (_itemsLock)
                {
                    _conversationItems = value;
                    RaiseConversationItemsUpdated();
                }
            }
        }

        /// <summary>
        /// Like ConversationItems, every assignment raises ButtonsUpdated inside the lock.
        /// </summary>
        public ImmutableList<SupportUserReplyButton> Buttons
        {
            get
            {
                lock (_itemsLock)
                {
                    return _buttons;
                }
            }
            private set
            {
                lock (_itemsLock)
                {
                    _buttons = value;
                    RaiseButtonsUpdated();
                }
            }
        }

        /// <summary>
        /// The per-kind lists raise no events of their own. The view is notified through
        /// ConversationItems, which each add also updates.
        /// </summary>
        public ImmutableList<SupportMessage> UserMessages
        {
            get
            {
                lock (_itemsLock)
                {
                    return _userMessages;
                }
            }
            set
            {
                lock (_itemsLock)
                {
                    _userMessages = value;
                }
            }
        }

        public ImmutableList<SupportMessage> ServerMessages
        {
            get
            {
                lock (_itemsLock)
                {
                    return _serverMessages;
                }
            }
            set
            {
                lock (_itemsLock)
                {
                    _serverMessages = value;
                }
            }
        }
        public ImmutableList<SupportAction> Actions
        {
            get
            {
                lock (_itemsLock)
                {
                    return _actions;
                }
            }
            set
            {
                lock (_itemsLock)
                {
                    _actions = value;
                }
            }
        }

        /// <summary>
        /// SetupNewMessage raises NewItemAdded before the message is put into either list.
        /// ConversationItemsUpdated follows from the ConversationItems setter.
        /// </summary>
        private void AddUserMessage(SupportMessage userMessage)
        {
            SetupNewMessage(userMessage);
            UserMessages = UserMessages.Add(userMessage);
            ConversationItems = ConversationItems.Add(userMessage);
        }

        private void AddServerMessage(SupportMessage serverMessage)
        {
            SetupNewMessage(serverMessage);
            ServerMessages = ServerMessages.Add(serverMessage);
            ConversationItems = ConversationItems.Add(serverMessage);
        }

        /// <summary>
        /// The copy into a new immutable list matters: OnTriggerButtons clears staggeredButtons
        /// right after this call, and the shown buttons must survive that. Earlier buttons are
        /// replaced, not appended to.
        /// </summary>
        private void AddButtons(List<SupportUserReplyButton> buttons)
        {
            Buttons = ImmutableList.Create<SupportUserReplyButton>(buttons.ToArray());
            RaiseNewItemAdded();
        }

        /// <summary>
        /// Every action gets a fresh unique id and starts Appearing, so the view runs its appear
        /// animation and reports back through ExecuteActionAnimationFinished.
        /// </summary>
        private void AddAction(SupportAction action)
        {
            action.Id = UniqueIdCounter.GetUniqueId();
            action.State = SupportState.Appearing;
            Actions = Actions.Add(action);
            ConversationItems = ConversationItems.Add(action);
            RaiseNewItemAdded();
        }

        /// <summary>
        /// Linking Action.MessageId to the new id is what lets ExecuteActionCompleted and the retry
        /// path find the owning message later.
        /// </summary>
        private void SetupNewMessage(SupportMessage message)
        {
            message.Id = UniqueIdCounter.GetUniqueId();
            if (message.HasAction)
            {
                message.Action!.MessageId = message.Id;
            }

            message.State = SupportState.Appearing;
            RaiseNewItemAdded();
        }

        /// <summary>
        /// If a user message is already shown, the newest one is advanced with buttonClickedId.
        /// When that animation ends, HandleUserMessageAnimationFinished shows the staged message.
        /// If no user message exists yet, the staged one is shown immediately.
        /// </summary>
        private void OnNewUserMessage()
        {
            if (UserMessages.Count() > 0)
            {
                SupportMessage lastUserMessage = UserMessages.Last();
                // Update the last message using the finite state machine that handles user messages
                // buttonClickedId triggers the last message to disappear (unless it's the first message in which case it moves to hidden then normal)
                SupportState nextMessageState = userMessageFiniteStateMachine.GetNextState(currentState: lastUserMessage.State, id: buttonClickedId);
                lastUserMessage.State = nextMessageState;

                RaiseConversationItemsUpdated();
            }
            else
            {
                if (staggeredUserMessages.Count != 0) 
                {
                    var staggeredUserMessage = staggeredUserMessages.Dequeue();
                    AddUserMessage(staggeredUserMessage);
                }
            }
        }

        /// <summary>
        /// Replaces a dummy server placeholder with real content. The new message inherits the
        /// placeholder's id and takes the state that timerFinishedId produces from the
        /// placeholder's state, so the view sees the same item change content. For example, if the
        /// placeholder had id 12, the real message also gets 12. With no server message at all,
        /// neither Id nor State is assigned here.
        /// </summary>
        private void UpdateLastServerMessage(SupportMessage newServerMessage)
        {
            ImmutableList<SupportMessage>.Builder updatedMessages = ServerMessages.ToBuilder();
            ImmutableList<SupportConversationItem>.Builder updatedItems = ConversationItems.ToBuilder();

            SupportMessage? lastServerMessage = ServerMessages.LastOrDefault();
            if (lastServerMessage != null)
            {
                // If the last message is a dummy message update it to the new content
                // otherwise there was no typing animation and we ignore it
                if (lastServerMessage.IsDummy)
                {
                    updatedMessages.Remove(lastServerMessage);
                    updatedItems.Remove(lastServerMessage);

                    // Transition from the current state (Dummy) to updating
                    SupportState nextDummyMessageState = serverMessageFiniteStateMachine.GetNextState(currentState: lastServerMessage.State, id: timerFinishedId);
                    newServerMessage.State = nextDummyMessageState;
                    newServerMessage.Id = lastServerMessage.Id;
                }
                else
                {
                    // When we've finished typing a dummy server message, we start typing a real server message if there's one waiting. This
                    // only happens if the final reply was a 'NORMAL' reply, which doesn't trigger a new question, but instead asks the server
                    // for a new step based on the ID of the question previously asked. 'NORMAL' replies are only in the contact info form
                    // (for action type 3) which asks you to continue based on the same question (e.g Ask help: "What kind of help would
                    // you like?" <- 'Report a bug' <- asks all the contact info questions <- 'Send form' <- send form results, then ask
                    // the next question based on the 'ASK HELP' question id)
                    // Just using this as a warning because "Updating" a dummy message with a message works fine here, as explained above
                    newServerMessage.Id = UniqueIdCounter.GetUniqueId();
                    newServerMessage.State = SupportState.Appearing;

                    LogTrace.TaggedTrace(logCategory, $"Warning: Updating dummy message with actual message but last message is not a dummy; last message text: {lastServerMessage.MessageText}");
                }
            }
            // Done after the id is settled so that the action points at the id the message will
            // actually keep.
            if (newServerMessage.HasAction)
            {
                newServerMessage.Action!.MessageId = newServerMessage.Id;
            }
            
            updatedMessages.Add(newServerMessage);
            updatedItems.Add(newServerMessage);

            ServerMessages = updatedMessages.ToImmutable();
            ConversationItems = updatedItems.ToImmutable();

            RaiseNewItemAdded();
        }

        /// <summary>
        /// Replaces the newest action only if it is a dummy of the same type. The new action's
        /// Error is handed to the contact machine before the transition, and the action keeps the
        /// placeholder's id. Otherwise it is appended as a new Appearing action. With no actions at
        /// all, neither Id nor State is assigned here.
        /// </summary>
        private void UpdateLastAction(SupportAction newAction)
        {
            ImmutableList<SupportAction>.Builder updatedActions = Actions.ToBuilder();
            ImmutableList<SupportConversationItem>.Builder updatedItems = ConversationItems.ToBuilder();

            SupportAction? lastAction = Actions.LastOrDefault();
            if (lastAction != null)
            {
                // If the last question is a dummy message update it to the new content
                // OR if the last action hasn't finished displaying in loader form, update it with a new state, even if the action type has changed
                // (e.g, may tap ask help for bug, and change to webaction in the time it takes to for the contact form loader to display because service is slow)
                // otherwise there was no typing animation and we ignore it
                if (lastAction.IsDummy && lastAction.ActionType == newAction.ActionType)
                {
                    updatedActions.Remove(lastAction);
                    updatedItems.Remove(lastAction);

                    // Transition from the current state (Dummy) to updating but set the error using the finite state machine that handles contact actions
                    contactActionFiniteStateMachine.Error = newAction.Error;
                    SupportState nextState = contactActionFiniteStateMachine.GetNextState(lastAction.State, id: timerFinishedId);
                    newAction.State = nextState;
                    newAction.Id = lastAction.Id;
                } else
                {
                    newAction.State = SupportState.Appearing;
                    newAction.Id = UniqueIdCounter.GetUniqueId();
                    LogTrace.TaggedTrace(logCategory, $"Warning: Updating dummy action with actual action but last action is not a dummy or has a different action type; last action type: {lastAction.ActionType}");
                }
            }
            
            updatedActions.Add(newAction);
            updatedItems.Add(newAction);

            Actions = updatedActions.ToImmutable();
            ConversationItems = updatedItems.ToImmutable();

            RaiseNewItemAdded();
        }

        /// <summary>
        /// Timer callback that releases one staged server message. It replaces the placeholder when
        /// one is typing, and otherwise appends the message. The typing flag is cleared either way.
        /// </summary>
        private void OnTriggerNextServerMessage(object? sender, EventArgs e)
        {
            if (staggeredServerMessages.Count > 0)
            {
                var newMessage = staggeredServerMessages.Dequeue();

                // Replaces last message (which should be a dummy) with new content
                // This only has any effect if there's a message waiting to be shown but no messages because the dummy server message
                // you see is just to trigger the typing animation
                if (serverMessageIsTyping)
                {
                    UpdateLastServerMessage(newMessage);
                } else
                {
                    LogTrace.TaggedTrace(logCategory, "Warning: Updating dummy message with actual message but last message is not a dummy");
                    // Just triggers the current state's animation (adds a new server message)
                    AddServerMessage(newMessage);
                }

                serverMessageIsTyping = false;
            } else
            {
                LogTrace.TaggedTrace(logCategory, "OnTriggerNextServerMessage: no server messages to add");
            }
        }

        /// <summary>
        /// Timer callback for the action at the head of the queue. Navigation types are launched by
        /// peeking only, so they remain queued for HandleComeBackFromNavigateAction. Contact, bug
        /// and feedback actions are dequeued and replace a typing placeholder, or are appended if
        /// none is typing. Every other type is dequeued and appended.
        /// </summary>
        private void OnTriggerNextAction(object? sender, EventArgs e)
        {
            if (staggeredActions.Count > 0)
            {
                var peek = staggeredActions.Peek()!;
                switch (peek.ActionType)
                {
                    case SupportActionType.WebAction:
                    case SupportActionType.RateAction:
                    case SupportActionType.FileAction:
                    case SupportActionType.UpdateAction:
                        ExecuteAction(peek, null, SupportContactActionType.None); // Auto-click on launching actions
                        break;
                    case SupportActionType.ContactAction:
                    case SupportActionType.BugAction:
                    case SupportActionType.FeedbackAction:
                        // Replaces last message (which should be a dummy) with new content
                        // This only has any effect if there's a message waiting to be shown but no messages because the dummy server message
                        // you see is just to trigger the typing animation
                        if (actionIsTyping)
                        {
                            UpdateLastAction(staggeredActions.Dequeue());
                        }
                        else
                        {
                            LogTrace.TaggedTrace(logCategory, "Warning: Updating dummy action with actual action but last action is not a dummy");
                            // Just triggers the current state's animation (adds a new action)
                            AddAction(staggeredActions.Dequeue());
                        }
                        actionIsTyping = false;
                        break;
                    default:
                        // Just triggers the current state's animation (adds a new action)
                        AddAction(staggeredActions.Dequeue());
                        break;
                }
            }
        }

        /// <summary>
        /// Releases all staged buttons at once. Clearing after AddButtons is correct only because
        /// AddButtons copied the list.
        /// </summary>
        private void OnTriggerButtons(object? sender, EventArgs e)
        {
            if (staggeredButtons.Count > 0)
            {
                AddButtons(staggeredButtons);
                staggeredButtons.Clear();
            }
        }

        /// <summary>
        /// Picks the last server message that is in Normal state and advances it with
        /// timerFinishedId, which starts its disappear animation. If no server message is in Normal
        /// state, nothing happens.
        /// </summary>
        private void OnTriggerDisappearServerMessage(object? sender, EventArgs e)
        {
            IEnumerable<SupportMessage> nonLastMessages = ServerMessages.Where(x => x.State == SupportState.Normal);
            if (nonLastMessages.Any())
            {
                // Update the last message using the finite state machine that handles server messages
                // timerFinishedId triggers the last message to disappear 
                SupportMessage lastMessage = nonLastMessages.Last();
                LogTrace.TaggedTrace("FSM-ish", $"getting next state for id {lastMessage.Id}");
                SupportState nextMessageState = serverMessageFiniteStateMachine.GetNextState(currentState: lastMessage.State, id: timerFinishedId);
                lastMessage.State = nextMessageState;

                RaiseConversationItemsUpdated();
            }
        }

        #region Service Related code

        /// <summary>
        /// Service success callback. Every reply becomes a staged server message, and its action is
        /// staged too. Buttons come only from the last reply's options, and a FlowId already staged
        /// is skipped. For example, staged FlowIds 3 and 5 with new options 5 and 8 give 3, 5, 8.
        /// Nothing is shown here; the timer starts only if a placeholder is already typing.
        /// </summary>
        private Task HandleNewServerMessages(List<SupportAppReply> appReplies, SupportUserReply? userReply)
        {
            foreach (var reply in appReplies)
            {
                SupportMessage message = supportItemFactory.CreateServerMessage(reply);
                staggeredServerMessages.Enqueue(message);
                if (message.HasAction)
                {
                    staggeredActions.Enqueue(message.Action!);
                }
            }

            //Go through all the user replies we are given, create buttons for them. Don't add the new server messages, trigger the action,
            // or show the buttons because we will add them when appropriate
            SupportAppReply? appReply = appReplies.LastOrDefault();
            if (appReply != null)
            {
                // The current options are replaced by the last reply's options, so a click is
                // matched only against this latest set.
                currentUserReplies = appReply.UserReplies;

                foreach (var userOption in currentUserReplies)
                {
                    if (!staggeredButtons.Any(x => x.FlowId == userOption.FlowId)) //Only if not already added
                    {
                        staggeredButtons.Add(supportItemFactory.CreateButton(userOption));
                    }
                }
            }

            SetNextServerMessageTimerIfNecessary();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Service failure callback for a next-step request. An expired token raises
        /// TokenExpiredError and nothing else. Any other failure is turned into a synthetic server
        /// reply (FlowId -1) carrying the error text and one option whose FlowId is the failed
        /// attempt's. Choosing that option therefore goes through ExecuteButtonClicked with the
        /// same flow id again.
        /// </summary>
        private Task HandleNewServerMessagesError(ServiceStatus status, int flowIdOfLastAttempt)
        {
            if (status == ServiceStatus.InvalidToken)
            {
                RaiseTokenExpiredError();
                return Task.CompletedTask;
            }

            string replyMessage = Text.Format(Messages.Messages.support_server_error_action_usermessage);
            string buttonText = Text.Format(Messages.Messages.support_server_error_action_message);
            string messageText = status == ServiceStatus.NoInternet ? 
                _serverNoInternetErrorMessageText : 
                Text.Format(Messages.Messages.support_server_error_generic_appreply_message);

            List<SupportUserReply> userReplies = new List<SupportUserReply>();
            List<SupportAppReply> appReplies = new List<SupportAppReply>();
            
            userReplies.Add(new SupportUserReply
            {
                ActionText = buttonText,
                MessageText = replyMessage,
                ActionType = SupportActionType.Unknown,
                FlowId = flowIdOfLastAttempt
            });

            appReplies.Add(new SupportAppReply
            {
                FlowId = -1,
                MessageText = messageText,
                ActionType = SupportActionType.Unknown,
                UserReplies = userReplies
            });

            HandleNewServerMessages(appReplies, userReplies.Last());

            return Task.CompletedTask;
        }

        /// <summary>
        /// Fills the contact action at the head of the queue with the received contact items. The
        /// order is pools, then placements, then the online info and go info when present. If the
        /// head is missing or is not a contact action, this is logged and ignored. Marking the
        /// action ready starts the action timer if its placeholder is already typing.
        /// </summary>
        private Task HandleNewContactInfo(SupportContactInfo info, int flowID)
        {
            SupportAction? maybeAction = staggeredActions.Count > 0 ? staggeredActions.Peek() : null;
            if (maybeAction == null)
            {
                LogTrace.TaggedTrace(logCategory, $"got contact info from server but we have no action queued up; flowID: {flowID}");
                return Task.CompletedTask;
            }

            if (maybeAction.ActionType != SupportActionType.ContactAction)
            {
                LogTrace.TaggedTrace(logCategory, $"got contact info from server but the next action in the queue has type {maybeAction.ActionType}; flowID: {flowID}");
                return Task.CompletedTask;
            }

            ContactAction action = maybeAction as ContactAction;
            // The list is replaced, not appended to, so a retry does not keep the items from an
            // earlier attempt.
            action!.ContactItems = new List<SupportContactInfoItem>();

            foreach (var pool in info.Pools)
            {
                action.ContactItems.Add(pool);
            }

            foreach (var placement in info.Placements)
            {
                action.ContactItems.Add(placement);
            }

            if (info.OnlineInfo != null)
            {
                action.ContactItems.Add(info.OnlineInfo);
            }

            if (info.GoInfo != null)
            {
                action.ContactItems.Add(info.GoInfo);
            }

            actionReady = true;
            SetActionTimerIfNecessary();

            return Task.CompletedTask;
        }

        /// <summary>
        /// An expired token raises TokenExpiredError only. Other failures pick the no-internet or
        /// generic text and mark the staged contact action as failed.
        /// </summary>
        private Task HandleNewContactInfoError(ServiceStatus status, int flowIdOfLastAttempt)
        {
            if (status == ServiceStatus.InvalidToken)
            {
                RaiseTokenExpiredError();
                return Task.CompletedTask;
            }

            string errorMessage = status == ServiceStatus.NoInternet ?
                _serverNoInternetErrorMessageText :
                _serverGenericErrorMessageText;

            HandleContactInfoFailed(flowIdOfLastAttempt, errorMessage);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Uses the same head-of-queue checks as HandleNewContactInfo. The action's buttons become
        /// retry (carrying the failed flow id) and cancel, which ExecuteActionAnimationFinished
        /// shows once the action finishes updating. The action is then marked ready so it replaces
        /// its placeholder like a successful load.
        /// </summary>
        private void HandleContactInfoFailed(int flowId, string errorMessage)
        {
            SupportAction? maybeAction = staggeredActions.Count > 0 ? staggeredActions.Peek() : null;
            if (maybeAction == null)
            {
                LogTrace.TaggedTrace(logCategory, $"got contact info from server but we have no action queued up; flowID: {flowId}");
                return;
            }

            if (maybeAction.ActionType != SupportActionType.ContactAction)
            {
                LogTrace.TaggedTrace(logCategory, $"got contact info from server but the next action in the queue has type {maybeAction.ActionType}; flowID: {flowId}");
                return;
            }

            maybeAction.Buttons.Clear();
            maybeAction.Buttons.Add(supportItemFactory.CreateContactActionRetryButton(flowId));
            maybeAction.Buttons.Add(supportItemFactory.CreateActionCancelButton());
            maybeAction.SetLoadingContactInfoError(errorMessage);
            actionReady = true;
            SetActionTimerIfNecessary();
        }

        /// <summary>
        /// Success callback for every submit path. It hides the loader on the main thread and
        /// completes the newest action as Positive.
        /// </summary>
        private async Task HandleActionExecuted()
        {
            invokeOnMainThreadAction.Invoke(() =>
            {
                IsLoaderVisible = false;
            });

            if (Actions.Count > 0)
            {
                SupportAction action = Actions.LastOrDefault()!;
                await ExecuteActionCompleted(SupportReplyType.Positive, action.MessageId);
            }
        }
        /// <summary>
        /// Failure callback for submits. The loader is hidden on the calling thread. For an expired
        /// token it only raises TokenExpiredError, and the action is not marked failed. Otherwise
        /// it shows a short toast on the main thread and marks the newest action failed, which
        /// makes a later cancel report NegativeWithMessage.
        /// </summary>
        private Task HandleActionExecutedError(ServiceStatus status)
        {
            IsLoaderVisible = false;

            if (status == ServiceStatus.InvalidToken)
            {
                RaiseTokenExpiredError();
                return Task.CompletedTask;
            }


            // Avoid referencing invalid view if it was destroyed between server action and response being received
            // Light mode (perhaps any mode) will crash without this
            invokeOnMainThreadAction.Invoke(() =>
            {
                string error = string.Empty;
                error = status == ServiceStatus.NoInternet ? 
                    _serverNoInternetErrorMessageText : 
                    _serverGenericErrorMessageText;
                AppInteraction.PopTextShort(error);
            });

            Actions.LastOrDefault()?.SetCompleteActionFailed();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs the shared failure handling and also marks the contact item that was being
        /// submitted as failed, when one is given.
        /// </summary>
        private Task HandleContactActionExecutedError(ServiceStatus status, SupportContactInfoItem itemOfLastAttempt)
        {
            HandleActionExecutedError(status);

            if (itemOfLastAttempt != null)
            {
                itemOfLastAttempt.SetCompleteActionFailed();
            }

            return Task.CompletedTask;
        }

        #endregion Service Related code

        /// <summary>
        /// Called both when service replies arrive and when a placeholder finishes appearing.
        /// Whichever of the two happens second finds both conditions true and starts the timer.
        /// </summary>
        private void SetNextServerMessageTimerIfNecessary()
        {
            if (staggeredServerMessages.Count > 0 && serverMessageIsTyping)
            {
                timingHandler!.SetTimerForNextServerMessage();
            }
        }

        /// <summary>
        /// Needs a staged action, a typing placeholder and loaded data. Clearing actionReady first
        /// means one readiness signal starts at most one timer.
        /// </summary>
        private void SetActionTimerIfNecessary()
        {
            if (staggeredActions.Count > 0 && actionIsTyping && actionReady)
            {
                actionReady = false;
                timingHandler.SetTimerForAction();
            }
        }

        /// <summary>
        /// Flow 0 starts a new exchange. The default result type Normal applies unless an action
        /// completion passes its own result.
        /// </summary>
        private async Task GetNextSupportStepAsync(int flowId, SupportUserReply? userReply, SupportReplyType replyType = SupportReplyType.Normal)
        {
            await SupportService.GetNextSupportStepAsync(flowId, async (appReplies) => await HandleNewServerMessages(appReplies, userReply), HandleNewServerMessagesError, replyType);
        }

        private async Task GetContactInfoForActionAsync(int flowId)
        {
            await SupportService.GetContactInfoAsync(flowId, HandleNewContactInfo, HandleNewContactInfoError);
        }

        /// <summary>
        /// An invalid email stops here with a toast and the loader hidden. The service is not
        /// called, so the action stays pending.
        /// </summary>
        private async Task SubmitBugReportAsync(BugInfo bugInfo)
        {
            if (!HasValidEmail(bugInfo.Email))
            {
                ShowEmailError();
                return;
            }

            await SupportService.SubmitBugReportAsync(HandleActionExecuted, HandleActionExecutedError, bugInfo);
        }

        private async Task SubmitContactFormAsync(SupportContactInfoItem contactItem, int relatedFlowId)
        {
            if (!HasValidEmail(contactItem.Email))
            {
                ShowEmailError();
                return;
            }

            await SupportService.SubmitContactFormAsync(HandleActionExecuted, HandleContactActionExecutedError, contactItem, relatedFlowId);
        }

        private async Task SubmitFeedbackFormAsync(FeedbackInfo feedbackInfo)
        {
            await SupportService.SubmitFeedbackFormAsync(HandleActionExecuted, HandleActionExecutedError, feedbackInfo);
        }

        /// <summary>
        /// Only anonymous users must supply a valid email; for any other user the check always
        /// passes.
        /// </summary>
        private bool HasValidEmail(string email)
        {
            if (!DependencyUtils.Resolve<IUserService>().IsLoggedInAnonymous())
            {
                return true;
            } else
            {
                return ValidationUtils.IsValidEmail(email);
            }            
        }

        /// <summary>
        /// Runs on the background task that called it. The loader flag is set there, while the
        /// toast is sent to the main thread.
        /// </summary>
        private void ShowEmailError()
        {
            IsLoaderVisible = false;
            invokeOnMainThreadAction.Invoke(() => AppInteraction.PopTextShort(Text.Format(Messages.Messages.support_server_error_action_email)));
        }

        /// <summary>
        /// ConversationItemsUpdated fires on state or list changes, ButtonsUpdated on button
        /// changes, NewItemAdded when an item or button set is added, and TokenExpiredError when
        /// the service reports an invalid token.
        /// </summary>
        public event EventHandler? ConversationItemsUpdated;
        public event EventHandler? ButtonsUpdated;
        public event EventHandler? NewItemAdded;
        public event EventHandler? TokenExpiredError;
        public event PropertyChangedEventHandler? PropertyChanged;

        private void RaiseConversationItemsUpdated()
        {
            ConversationItemsUpdated?.Invoke(this, new EventArgs());
        }

        private void RaiseButtonsUpdated()
        {
            ButtonsUpdated?.Invoke(this, new EventArgs());
        }

        private void RaiseNewItemAdded()
        {
            NewItemAdded?.Invoke(this, new EventArgs());
        }

        private void RaiseTokenExpiredError()
        {
            TokenExpiredError?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the IsLoaderVisible setter
        /// reports IsLoaderVisible without naming it.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string? propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
