/*
 * Last page of the Go quit flow: Initialize fills a confirmation image, a title, a body and a
 * single done button. The Next command navigates to the home screen.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Settings.SettingsGo.Common;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;

public class SettingsGoStopThreeModalSubviewModel : SettingsGoBaseSubModalViewModel
{
    /// <summary>
    /// Public and static, so other pages can name this screen in analytics.
    /// </summary>
    public static string AnalyticsComponentName = ScreenAnalytics.GoQuitConfirmation;

    public override string GetAnalyticsComponentName()
    {
        return AnalyticsComponentName;
    }

    /// <summary>
    /// Always false, so this page offers only the done button.
    /// </summary>
    public bool ShowSecondButton => false;

    public override Task Initialize()
    {
        ImageResource = "settings_go_stop_confirmation";
        ContentTitleText = TextService.Format(Messages.Messages.settingsgo_quit_pagethree_title, TextType.Title);
        ContentBodyText = TextService.Format(Messages.Messages.settingsgo_quit_pagethree_body, TextType.Body);
        ButtonOneText = TextService.Format(Messages.Messages.settingsgo_quit_pagethree_button_done_action, TextType.Action);

        return base.Initialize();
    }

    protected override async Task ExecuteNextCommand()
    {
        await NavigationService.Navigate<HomeSubViewModel>();
    }

    public SettingsGoStopThreeModalSubviewModel()
    {
    }
}
