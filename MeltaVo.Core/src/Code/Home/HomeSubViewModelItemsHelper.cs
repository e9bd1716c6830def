/*
 * Builds the ordered list of home-screen cards from internal messages, home messages and a
 * shortcuts item, all fetched through IHomeMessageService. GetItemsAsync refreshes two cached
 * lists of source messages, then turns each message into a HomeMessage card through the overloaded
 * Map methods, which pick texts, icons, colours and button commands. The cached lists are the
 * state shared with CloseMessage: a hide button first calls the callback given to the constructor,
 * then looks its id up in those lists to tell the service which message to hide. Colours are
 * resolved once in the constructor and reused for every card.
 */
using MvvmCross.Commands;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Home.Models;
using MeltaVo.Core.Model.Messages.Home;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Messages;
using MeltaVo.Core.Utils;
using PrinoraColors = MileFen.Core.Resources.OpcoColors.PrinoraColors;
using HomeMessage = MeltaVo.Core.Code.Home.Models.HomeMessage;
using LegacyHomeMessage = MeltaVo.Core.Model.Messages.Home.HomeMessage;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Home;

public class HomeSubViewModelItemsHelper
{
    /// <summary>
    /// Both lists are refilled by each GetItemsAsync call and read by CloseMessage, so a hide
    /// tapped on a card resolves its id against the messages of the latest load.
    /// </summary>
    private readonly List<LegacyHomeMessage> _legacyHomeMessages = new();
    private readonly List<InternalMessage> _legacyInternalMessages = new();
    private readonly IHomeMessageService _homeMessageService;
    private readonly IDeviceInfoService _deviceInfoService;
    private readonly IAnalyticsService _analyticsService;
    /// <summary>
    /// Called with the message id at the start of every close, before the service is asked to hide
    /// the message.
    /// </summary>
    private readonly Func<string, Task<HomeMessage>> _closeHomeMessageFunc;
    private readonly RgnGradientColor _homeBackgroundColor;
    private readonly System.Drawing.Color _homeTitleTextAndIconColor;
    private readonly System.Drawing.Color _homeContentColor;
    private readonly System.Drawing.Color _homeVerticalSideBarColor;
    private readonly System.Drawing.Color _homeBorderColor;
    private readonly RgnGradientColor _internalBackgroundColor;
    private readonly System.Drawing.Color _internalTitleTextAndIconColor;
    private readonly System.Drawing.Color _internalContentColor;
    private readonly System.Drawing.Color _internalVerticalSideBarColor;
    private readonly System.Drawing.Color _internalBorderColor;
    private readonly RgnGradientColor _highPriorityBackgroundColor;
    private readonly System.Drawing.Color _highPriorityTitleTextAndIconColor;
    private readonly System.Drawing.Color _highPriorityContentColor;
    private readonly System.Drawing.Color _highPriorityVerticalSideBarColor;
    private readonly System.Drawing.Color _highPriorityBorderColor;
    /// <summary>
    /// Sort key for internal cards, lowest first, so Sinterklaas (0) leads and Announcement (15)
    /// comes last. Every InternalMessageType the service can return must have an entry, because
    /// GetItemsAsync reads it with the dictionary indexer, which throws KeyNotFoundException for a
    /// missing key.
    /// </summary>
    private readonly Dictionary<InternalMessageType, int> _orderOfInternalCards = new();
    
    public HomeSubViewModelItemsHelper(Func<string, Task<HomeMessage>> closeHomeMessageFunc)
    {
        _homeMessageService = DependencyUtils.Resolve<IHomeMessageService>();
        _deviceInfoService = DependencyUtils.Resolve<IDeviceInfoService>();
        _analyticsService = DependencyUtils.Resolve<IAnalyticsService>();
        _closeHomeMessageFunc = closeHomeMessageFunc;
        
        _orderOfInternalCards.Add(InternalMessageType.Sinterklaas, 0);
        _orderOfInternalCards.Add(InternalMessageType.Christmas, 1);
        _orderOfInternalCards.Add(InternalMessageType.OnboardingAdminFlow, 3);
        _orderOfInternalCards.Add(InternalMessageType.OnboardingIdentificationFlow, 4);
        _orderOfInternalCards.Add(InternalMessageType.OnboardingPreboarding, 5);
        _orderOfInternalCards.Add(InternalMessageType.HealthMaternity, 6);
        _orderOfInternalCards.Add(InternalMessageType.HealthSick, 7);
        _orderOfInternalCards.Add(InternalMessageType.Schedule, 8);
        _orderOfInternalCards.Add(InternalMessageType.GoVideo, 9);
        _orderOfInternalCards.Add(InternalMessageType.GoWait, 10);
        _orderOfInternalCards.Add(InternalMessageType.GoRegistrationApproved, 11);
        _orderOfInternalCards.Add(InternalMessageType.GoRegistrationRejected, 12);
        _orderOfInternalCards.Add(InternalMessageType.CreateAccount, 13);
        _orderOfInternalCards.Add(InternalMessageType.Tour, 14);
        _orderOfInternalCards.Add(InternalMessageType.Announcement, 15);

        // Each colour field below holds the value produced from the three alternatives given to
        // OpcoOverride or OpcoOverrideColor, so the choice is made once here and then shared by
        // every card built by this instance. The home group styles home messages, the
        // high-priority group styles the three onboarding types, and the internal group styles the
        // other internal messages.
        _homeBackgroundColor = (RgnGradientColor)new OpcoOverride<RgnGradientColor>(
            new RgnGradientColor(SolneriaColors.BrandQuaternary, SolneriaColors.BrandQuaternary, 180d),
            new RgnGradientColor(RalrenorColors.UIWhite, RalrenorColors.UIWhite, 180d),
            PrinoraColors.GreyGradient20DarkTop);
        _homeTitleTextAndIconColor = (System.Drawing.Color)new OpcoOverride<System.Drawing.Color>(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.Grey80);
        _homeContentColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.Grey80);
        _homeVerticalSideBarColor = new OpcoOverrideColor(System.Drawing.Color.Transparent, RalrenorColors.BrandPrimary2Shade10, System.Drawing.Color.Transparent);
        _homeBorderColor = (System.Drawing.Color)new OpcoOverride<System.Drawing.Color>(System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, PrinoraColors.Grey20);

        _internalBackgroundColor = (RgnGradientColor)new OpcoOverride<RgnGradientColor>(
            new RgnGradientColor(SolneriaColors.BrandPrimary, SolneriaColors.BrandPrimary, 180d),
            new RgnGradientColor(RalrenorColors.UIWhite, RalrenorColors.UIWhite, 180d),
            PrinoraColors.BrandPrimaryGradient1DarkTop);
        _internalTitleTextAndIconColor = (System.Drawing.Color)new OpcoOverride<System.Drawing.Color>(SolneriaColors.UIWhite, RalrenorColors.UIGrey60, PrinoraColors.BrandSecondary1);
        _internalContentColor = new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIGrey60, PrinoraColors.UIWhite);
        _internalVerticalSideBarColor = new OpcoOverrideColor(System.Drawing.Color.Transparent, RalrenorColors.BrandPrimary1Shade10, System.Drawing.Color.Transparent);
        _internalBorderColor = (System.Drawing.Color)new OpcoOverride<System.Drawing.Color>(System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, PrinoraColors.BrandPrimary1Shade20);

        _highPriorityBackgroundColor = (RgnGradientColor)new OpcoOverride<RgnGradientColor>(
            new RgnGradientColor(SolneriaColors.BrandSenary, SolneriaColors.BrandSenary, 180d),
            new RgnGradientColor(RalrenorColors.UIWhite, RalrenorColors.UIWhite, 180d),
            PrinoraColors.BrandPrimaryGradient4DarkTop);
        _highPriorityTitleTextAndIconColor = (System.Drawing.Color)new OpcoOverride<System.Drawing.Color>(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandSecondary4);
        _highPriorityContentColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite);
        _highPriorityVerticalSideBarColor = new OpcoOverrideColor(System.Drawing.Color.Transparent, RalrenorColors.BrandSecondary1Shade10, System.Drawing.Color.Transparent);
        _highPriorityBorderColor = (System.Drawing.Color)new OpcoOverride<System.Drawing.Color>(System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, PrinoraColors.BrandPrimary4Shade20);
}

/// <summary>
/// Returns cards in this order: the first Christmas internal message if there is one, then the
/// shortcuts object from the service, then the other internal messages sorted by
/// _orderOfInternalCards, then home messages in the order the service returned them.
/// </summary>
public async Task<List<object>> GetItemsAsync()
{
    // Clearing first keeps messages from an earlier call out of both the result and the close
    // lookups.
    _legacyHomeMessages.Clear();
    _legacyInternalMessages.Clear();
    var result = new List<object>();
    var legacyInternalMessagesTemp = new List<InternalMessage>();
    // OrderBy is stable, so messages with the same sort key keep the service's order. Example:
    // Announcement, Schedule and OnboardingAdminFlow have keys 15, 8 and 3, so they come out as
    // OnboardingAdminFlow, Schedule, Announcement.
    legacyInternalMessagesTemp.AddRange((await _homeMessageService.GetAllInternalMessagesAsync()).OrderBy(x => _orderOfInternalCards[x.MessageType]));
    _legacyHomeMessages.AddRange(await _homeMessageService.GetAllHomeMessagesDirectlyAsync());
    foreach (var message in legacyInternalMessagesTemp)
    {
        _legacyInternalMessages.Add(message);
    }

    // Select is deferred here, so the Map calls and the commands they create run only when
    // AddRange enumerates them below. Christmas is excluded because it is placed separately at the
    // top.
    var internalMessages = 
        _legacyInternalMessages.Where(x => x.MessageType != InternalMessageType.Christmas)
            .Select(Map);
    var homeMessages = 
        _legacyHomeMessages.Select(Map);
        
    // Only the first Christmas message becomes a card; any further ones are dropped by both this
    // lookup and the filter above.
    var legacyChristmasCard = 
        _legacyInternalMessages.FirstOrDefault(x => x.MessageType == InternalMessageType.Christmas);
    if (legacyChristmasCard is not null)
    {
        var christmasCard = Map(legacyChristmasCard);
        result.Add(christmasCard);
    }
    
    // This is awaited before the deferred mappings are enumerated, so the shortcuts item is
    // fetched before any internal or home card is built.
    result.Add(await _homeMessageService.GetShortcutsAsync());
    result.AddRange(internalMessages);
    result.AddRange(homeMessages);
    return result;
}

/// <summary>
/// Turns a home message into a card styled with the home colour group. The left button always hides
/// the message through CloseMessage. The right button gets a click command only when the source has
/// an ActionCommand.
/// </summary>
private HomeMessage Map(LegacyHomeMessage from)
{
    var to = new HomeMessage
    {
        TitleText = from.Title,
        BodyText = from.Body,
        LeftButtonText = from.HideText,
        LeftButtonClickCommand = new MvxAsyncCommand(async () =>
        {
            // The closure captures this message's id, so each card hides only its own message.
            await CloseMessage(from.MessageId);
        }),
        RightButtonText = from.ActionText,
        ImageButtonImageResource = GetIconForHomeMessageType(from.MessageType, from.IconName),
        Date = from.CreationDate,
        LegacyMessageIdentifier = from.MessageId,
        BackgroundColor = _homeBackgroundColor,
        VerticalSideBarColor = _homeVerticalSideBarColor,
        BorderColor = _homeBorderColor,
        TitleTextTintAndIconColor = _homeTitleTextAndIconColor,
        ContentTintColor = _homeContentColor,
        ButtonTintColor = new OpcoOverrideColor(_homeContentColor, RalrenorColors.BrandPrimary1, PrinoraColors.BrandPrimary4Shade20)
    };
    if (from.ActionCommand is { } asyncActionCommand)
    {
        to.RightButtonClickCommand = new MvxAsyncCommand(async () =>
        {
            // The analytics event is sent before the action runs. It reads TitleText and
            // RightButtonText from the card at tap time and sends empty strings in place of null
            // values. The null-conditional skips tracking when no analytics service is present.
            _analyticsService?.SendEvent(AnalyticsEvents.event_tap_home_message_cta,
                new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_home_message_title, to.TitleText ?? string.Empty },
                    { AnalyticsEvents.parameter_home_message_type, from.MessageType.ToString() },
                    { AnalyticsEvents.parameter_cta_text, to.RightButtonText ?? string.Empty },
                    { AnalyticsEvents.parameter_cta_destination, from.CallToActionDestination ?? string.Empty }
                });
            await asyncActionCommand.ExecuteAsync();
        });
    }

    return to;
}

/// <summary>
/// Turns an internal message into a card whose icon, background and colours depend on its type.
/// Buttons depend on how many action commands the message carries: none gives at most a hide
/// button, one gives an action on the right and hide text on the left, and two gives two actions.
/// Any other count matches no case and leaves both buttons unset.
/// </summary>
private HomeMessage Map(InternalMessage from)
{
    var to = new HomeMessage
    {
        TitleText = from.Title,
        BodyText = from.Body,
        LegacyMessageIdentifier = from.MessageId,
        ImageButtonImageResource = GetImageResourceForMessageType(from.MessageType),
        BackgroundColor = GetBackgroundColorForMessageType(from.MessageType),
        VerticalSideBarColor = GetVerticalSideBarColorForMessageType(from.MessageType),
        BorderColor =  GetBorderColorForMessageType(from.MessageType),
        TitleTextTintAndIconColor = GetTitleTextTintColorForMessageType(from.MessageType),
        ContentTintColor = GetContentColorForMessageType(from.MessageType),
        ButtonTintColor = GetButtonTextColorForMessageType(from.MessageType),
        ShowSnowflakes = from.MessageType == InternalMessageType.Christmas
    };
    // Christmas cards get an animation resource instead of a static background image; the same
    // lookup supplies both.
    if (from.MessageType == InternalMessageType.Christmas)
    {
        to.BackgroundAnimationResource = GetBackgroundImageResourceForMessageType(from.MessageType);
    } else {
        to.BackgroundImageResource = GetBackgroundImageResourceForMessageType(from.MessageType);
    }

    switch (from.ActionCommands.Count)
    {
        case 0:
            // Without actions, the card gets a hide button only if its type may be closed;
            // otherwise it has no buttons.
            if (CanBeClosed(from))
            {
                to.LeftButtonText = from.HideText;
                to.LeftButtonClickCommand = new MvxAsyncCommand(async () =>
                {
                    await CloseMessage(from.MessageId);
                });
            }
            break;
        case 1:
            to.LeftButtonText = from.HideText;
            // Relies on ActionTexts having at least as many entries as ActionCommands, since an
            // index past its end throws.
            to.RightButtonText = from.ActionTexts[0];
            if (from.ActionCommands[0] is { } actionCommand)
            {
                to.RightButtonClickCommand = new MvxAsyncCommand(async () =>
                {
                    // The reported destination is the first entry of CallToActionDestinations, or
                    // an empty string when that list is null or empty.
                    _analyticsService?.SendEvent(AnalyticsEvents.event_tap_home_message_cta,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_home_message_title, to.TitleText ?? string.Empty },
                            { AnalyticsEvents.parameter_home_message_type, from.MessageType.ToString() },
                            { AnalyticsEvents.parameter_cta_text, to.RightButtonText ?? string.Empty },
                            { AnalyticsEvents.parameter_cta_destination, from.CallToActionDestinations?.FirstOrDefault() ?? string.Empty }
                        });
                    await actionCommand.ExecuteAsync();
                });
            }
            if (CanBeClosed(from))
            {
                to.LeftButtonText = from.HideText;
                to.LeftButtonClickCommand = new MvxAsyncCommand(async () =>
                {
                    await CloseMessage(from.MessageId);
                });
            }
            break;
        case 2:
            // With two actions, the first is used as the left command unchanged, with no analytics
            // event and no hide option. The second goes on the right, wrapped with the tracking
            // event.
            to.LeftButtonText = from.ActionTexts[0];
            to.LeftButtonClickCommand = from.ActionCommands[0];
            to.RightButtonText = from.ActionTexts[1];
            to.RightButtonClickCommand = new MvxAsyncCommand(async () =>
            {
                // The reported destination is the last entry of CallToActionDestinations, which
                // pairs with the second action.
                _analyticsService?.SendEvent(AnalyticsEvents.event_tap_home_message_cta,
                    new Dictionary<string, object>
                    {
                        { AnalyticsEvents.parameter_home_message_title, to.TitleText ?? string.Empty },
                        { AnalyticsEvents.parameter_home_message_type, from.MessageType },
                        { AnalyticsEvents.parameter_cta_text, to.RightButtonText ?? string.Empty },
                        { AnalyticsEvents.parameter_cta_destination, from.CallToActionDestinations?.LastOrDefault() ?? string.Empty }
                    });
                // The list element is read when the button is tapped, not when the card is built.
                await from.ActionCommands[1].ExecuteAsync();
            });
            break;
    }
    
    return to;
}

/// <summary>
/// Decides whether a card of this type gets a hide command. Announcements follow their own
/// DisableHide flag, so DisableHide true gives false. Types not listed reach the default and may be
/// closed.
/// </summary>
private bool CanBeClosed(InternalMessage internalMessage)
{
    switch (internalMessage.MessageType)
    {
        case InternalMessageType.CreateAccount:
        case InternalMessageType.HealthSick:
        case InternalMessageType.HealthMaternity:
        case InternalMessageType.GoWait:
        case InternalMessageType.Sinterklaas:
        case InternalMessageType.Schedule:
        case InternalMessageType.OnboardingPreboarding:
        case InternalMessageType.OnboardingIdentificationFlow:
        case InternalMessageType.OnboardingAdminFlow:
            return false;
        case InternalMessageType.GoVideo:
        case InternalMessageType.GoRegistrationApproved:
        case InternalMessageType.GoRegistrationRejected:
        case InternalMessageType.Christmas:
        case InternalMessageType.Tour:
            return true;
        case InternalMessageType.Announcement:
            return !internalMessage.DisableHide;
        default:
            return true;
    }
}

#region Local message helpers

/// <summary>
/// Runs the constructor callback first and then hides the message in the service. Home messages are
/// searched before internal ones, so an id present in both lists hides only the home message. An id
/// found in neither list reaches only the callback.
/// </summary>
private async Task CloseMessage(string legacyMessageIdentifier)
{
    var messageToBeDeleted = await _closeHomeMessageFunc(legacyMessageIdentifier);
    var legacyHomeMessage = _legacyHomeMessages.FirstOrDefault(x => x.MessageId == legacyMessageIdentifier);
    if (legacyHomeMessage is not null)
    {
        await _homeMessageService.HideMessageAsync(legacyHomeMessage);
    }
    else
    {
        var legacyInternalMessage = _legacyInternalMessages.FirstOrDefault(x => x.MessageId == legacyMessageIdentifier);
        if (legacyInternalMessage is not null)
        {
            await _homeMessageService.HideMessageAsync(legacyInternalMessage);
        }
    }
}

/// <summary>
/// Only the schedule, health and Go registration types get an icon; every other internal type gets
/// an empty resource name.
/// </summary>
private string GetImageResourceForMessageType(InternalMessageType messageType)
{
    return messageType switch
    {
        InternalMessageType.Schedule => "basic_calendar",
        InternalMessageType.HealthSick => "basic_medical",
        InternalMessageType.HealthMaternity => "basic_medical",
        InternalMessageType.GoWait => "logo_go",
        InternalMessageType.GoRegistrationApproved => "logo_go",
        InternalMessageType.GoRegistrationRejected => "logo_go",
        _ => ""
    };
}

/// <summary>
/// A non-blank icon name on the message wins over the type mapping. For example, icon "x" returns
/// "x", while a null or whitespace icon on a GoJobsAvailable message falls back to "logo_go".
/// </summary>
private string GetIconForHomeMessageType(HomeMessageType messageType, string icon)
{
    if (!string.IsNullOrWhiteSpace(icon)) return icon;
    
    return messageType switch
    {
        HomeMessageType.GoJobRequestApproved => "logo_go",
        HomeMessageType.GoJobRequestRejected => "logo_go",
        HomeMessageType.GoJobRequestRejectedByUser => "logo_go",
        HomeMessageType.GoJobsAvailable => "logo_go",
        HomeMessageType.GoLastMinuteJobAvailable => "logo_go",
        HomeMessageType.ExtraShiftsAvailable => "basic_megaphone",
        HomeMessageType.Unknown => string.Empty,
        _ => string.Empty
    };
}

#endregion

#region Color helpers

/// <summary>
/// This helper and the colour helpers after it select the high-priority member for the three
/// onboarding types and the internal member for every other type.
/// </summary>
private RgnColor GetBackgroundColorForMessageType(InternalMessageType messageType)
{
    return messageType switch
    {
        InternalMessageType.OnboardingPreboarding or InternalMessageType.OnboardingIdentificationFlow or InternalMessageType.OnboardingAdminFlow => _highPriorityBackgroundColor,
        _ => _internalBackgroundColor
    };
}

private System.Drawing.Color GetVerticalSideBarColorForMessageType(InternalMessageType messageType)
{
    return messageType switch
    {
        InternalMessageType.OnboardingPreboarding or InternalMessageType.OnboardingIdentificationFlow or InternalMessageType.OnboardingAdminFlow => _highPriorityVerticalSideBarColor,
        _ => _internalVerticalSideBarColor
    };
}

private System.Drawing.Color GetBorderColorForMessageType(InternalMessageType messageType)
{
    return messageType switch
    {
        InternalMessageType.OnboardingPreboarding or InternalMessageType.OnboardingIdentificationFlow or InternalMessageType.OnboardingAdminFlow => _highPriorityBorderColor,
        _ => _internalBorderColor
    };
}

/// <summary>
/// The Sinterklaas background name depends on the runtime platform, with one name for iOS and
/// another for every other platform. Map uses the Christmas name as an animation resource.
/// </summary>
private string GetBackgroundImageResourceForMessageType(InternalMessageType messageType)
{
    return messageType switch
    {
        InternalMessageType.Sinterklaas => _deviceInfoService.RuntimePlatform == RuntimePlatform.iOS ? "sint_background" : "sinterklaas_background",
        InternalMessageType.Christmas => "christmas_background_animation",
        _ => ""
    };
}

/// <summary>
/// One value tints both the title text and the icon.
/// </summary>
private System.Drawing.Color GetTitleTextTintColorForMessageType(InternalMessageType messageType)
{
    return messageType switch
    {
        InternalMessageType.OnboardingPreboarding or InternalMessageType.OnboardingIdentificationFlow or InternalMessageType.OnboardingAdminFlow => _highPriorityTitleTextAndIconColor,
        _ => _internalTitleTextAndIconColor
    };
}

private System.Drawing.Color GetContentColorForMessageType(InternalMessageType messageType)
{
    return messageType switch
    {
        InternalMessageType.OnboardingPreboarding or InternalMessageType.OnboardingIdentificationFlow or InternalMessageType.OnboardingAdminFlow => _highPriorityContentColor,
        _ => _internalContentColor
    };
}

/// <summary>
/// For TALDEVEX every internal card uses the same button colour, which takes precedence over the
/// Christmas rule below. For DALDAREN, Christmas uses the shared title text colour; otherwise the
/// button matches the content colour.
/// </summary>
private System.Drawing.Color GetButtonTextColorForMessageType(InternalMessageType messageType)
{
    if (CompanyUtils.Current == OperationCompany.TALDEVEX)
    {
        return RalrenorColors.BrandPrimary1;
    }
    
    if (messageType == InternalMessageType.Christmas && CompanyUtils.Current == OperationCompany.DALDAREN)
    {
        return MileFen.Core.Resources.ColorSets.ColorSets.TitleText;
    }
    
    // Falls back to the content colour, so onboarding cards get the high-priority content colour
    // and other types get the internal one.
    return GetContentColorForMessageType(messageType);
}

#endregion
}
