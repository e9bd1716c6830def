/*
 * Modal view model for the what's-new screen. Initialize builds the pages and swaps them into
 * WhatsNewItems in a single ReplaceWith call on the main thread. CurrentIndex holds the page on
 * display and only accepts indexes inside the list. The one page built here closes the modal from
 * its button through CloseCommand, which closes this view model through the navigation service.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.ModalViews;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.Modals;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Color = System.Drawing.Color;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.Code.WhatsNew;

[Modal]
public class WhatsNewViewModel : BaseViewModel
{
    /// <summary>
    /// The static name is what GetAnalyticsComponentName returns, so the analytics name is
    /// available without an instance.
    /// </summary>
    public static string AnalyticsComponentName => ScreenAnalytics.WhatsNewModal;

    private readonly IUserService _userService;

    private int _currentIndex = 0;

    public override string GetAnalyticsComponentName()
    {
        return AnalyticsComponentName;
    }

    public override Color PageBackgroundColor => ModalStyles.ModalStyle.BackgroundColor;
    /// <summary>
    /// Each read creates a new command object around ExecuteCloseCommandAsync.
    /// </summary>
    public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

    public MvxObservableCollection<WhatsNewItem> WhatsNewItems { get; } = new MvxObservableCollection<WhatsNewItem>();

    public int CurrentIndex
    {
        get => _currentIndex;
        set
        {
            // Out-of-range values are ignored and no change notification is raised. With one item
            // only 0 is accepted, and with an empty list every value is rejected.
            if (value > -1 && value < WhatsNewItems.Count)
            {
                _currentIndex = value;
                RaisePropertyChanged(() => CurrentIndex);
            }
        }
    }

    public WhatsNewViewModel(IUserService userService)
    {
        _userService = userService;
    }


    public override async Task Initialize()
    {
        await base.Initialize();

        // ReplaceWith raises collection-change events for the bound view, so the swap runs on the
        // main thread.
        await InvokeOnMainThreadAsync(async () =>
        {
            WhatsNewItems.ReplaceWith(await GenerateItems());

        });
    }

    private async Task ExecuteCloseCommandAsync()
    {
        await NavigationService.Close(this);
    }

    private async Task<List<WhatsNewItem>> GenerateItems()
    {
        List<UserRole> userRoles = await _userService.GetCurrentUserRolesAsync();
        List<WhatsNewItem> result = new List<WhatsNewItem>
        {
            new()
            {
                KickerText = TextService.Format(Messages.Messages.whatsnewmodal_kicker_title, TextType.Title),
                TitleText = TextService.Format(Messages.Messages.whatsnewmodal_titletext_0_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.whatsnewmodal_bodytext_0_body, TextType.Body),
                ButtonText = TextService.Format(Messages.Messages.whatsnewmodal_button_0_action, TextType.Action),
                ButtonClickedCommand = new MvxAsyncCommand<IWhatsNewItem>(async _ =>
                {
                    // The item argument is ignored; pressing the button only closes the modal.
                    if (CloseCommand != null) await CloseCommand.ExecuteAsync();
                }),
                ImageResource = "whatsnew",
                ImageSizeMode=MileFen.Core.Enums.WhatsNewModalViewImageSizeMode.AspectFit,
                ImageBackgroundColor = new OpcoOverrideColor(
                    SolneriaColors.BrandSenary,
                    Color.Transparent,
                    Color.Transparent
                )
            },
        };
        return result;
    }
}
