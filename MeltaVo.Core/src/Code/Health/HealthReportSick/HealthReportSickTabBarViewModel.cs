/*
 * Hosts the two sick-report steps as tabs and moves between them in response to messages from the
 * steps. Initialize fixes the tab order, step one then step two, and can start on a requested tab
 * before base initialization runs. LoadTabsAsync navigates to both step view models together, then
 * marks the tabs as loaded and shows the initial tab. A next-step message from step one selects
 * step two, and a close-parent message from either step closes this view model on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Common.Models;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Common.TabBar.Messages;

namespace MeltaVo.Core.Code.Health.HealthReportSick;

public class HealthReportSickTabBarViewModel : BaseTabBarViewModel
{
	public static string AnalyticsComponentName = ScreenAnalytics.TabbarHealthReportSick;

	private readonly IDeviceInfoService _deviceInfoService;
	                   
	public string ScreenTitleText => TextService.Format(Messages.Messages.healthreportsicktabbar_title, TextType.Title);

	public HealthReportSickTabBarViewModel(IDeviceInfoService deviceInfoService)
	{
		_deviceInfoService = deviceInfoService;
	}

	public override string GetAnalyticsComponentName() => AnalyticsComponentName;

	public override async Task Initialize()
	{
		// The list must exist before InitialTabType is looked up and before base.Initialize runs.
		// If the requested type is not in the list, CurrentIndex keeps its current value.
		Tabs = ImmutableList.Create<Type>(typeof(HealthReportSickStepOneViewModel), typeof(HealthReportSickStepTwoViewModel));
		if (InitialTabType != null && Tabs.Contains(InitialTabType))
		{
			CurrentIndex = Tabs.IndexOf(InitialTabType);
		}
		await base.Initialize();
	}

	protected override async Task LoadTabsAsync()
	{
		// Both navigations start at once and are awaited together.
		var tasks = new List<Task>
		{
			NavigationService.Navigate<HealthReportSickStepOneViewModel>(),
			NavigationService.Navigate<HealthReportSickStepTwoViewModel>(),
		};

		await Task.WhenAll(tasks);
				
		// On Android the flow waits a further 100 ms before TabsLoaded is set and the initial tab
		// is shown.
		if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
		{
			await Task.Delay(100);
		}
				
		TabsLoaded = true;
		
		await ShowInitialTab();
	}

	protected override void OnNextStep(SubViewNextStepMessage message)
	{
		base.OnNextStep(message);
		if (message.Sender is HealthReportSickStepOneViewModel)
		{
			// The index is looked up by type, so it follows the order set in Initialize, which is
			// 1 with the current list.
			CurrentIndex = Tabs.IndexOf(typeof(HealthReportSickStepTwoViewModel));
		}
	}

	protected override void OnCloseParent(SubViewCloseParentMessage message)
	{
		base.OnCloseParent(message);
		if (message.Sender is HealthReportSickStepOneViewModel || message.Sender is HealthReportSickStepTwoViewModel)
		{
			// The close is posted to the main thread instead of running in the handler, so the
			// handler returns before the close finishes.
			ThreadHelper.InvokeOnMainThread(async () =>
			{
				await NavigationService.Close(this);
			});
		}
	}

	/// <summary>
	/// Going back from the first step sends a cancel analytics event first. From step two it goes
	/// straight to the base back behaviour.
	/// </summary>
	protected override Task ExecuteBackCommand()
	{
		if (CurrentIndex == 0)
		{
			SendAnalytics(AnalyticsEvents.event_cancel_health_report);
		}
		return base.ExecuteBackCommand();
	}
}
