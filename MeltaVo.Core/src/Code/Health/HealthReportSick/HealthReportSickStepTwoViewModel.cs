/*
 * Shows the second, informational step of the sick report, with a title, body text, an image and a
 * continue button. On its first appearance the tab loads the sickness type that step one stored
 * under ChosenSicknessTypeParameterKey. It keeps that value and a loaded flag in the bundle.
 * Continue publishes a close-parent message with false, and the tab bar answers it by closing the
 * whole flow.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Health.Common;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Health.HealthReportSick;

public class HealthReportSickStepTwoViewModel : BaseTabViewModel
{
	/// <summary>
	/// Shared key: step one stores the chosen SicknessType under it, and this step reads the value
	/// back.
	/// </summary>
	public const string ChosenSicknessTypeParameterKey = "ChosenSicknessTypeParameterKey";

	private readonly ITemporaryDataService _temporaryDataService;
	private SicknessType _sicknessType;
	/// <summary>
	/// Limits the load to the first appearance. It is saved and restored with the bundle, so a
	/// recreated instance does not load the type again.
	/// </summary>
	private bool _sicknessTypeAlreadySet;

	public static string AnalyticsComponentName = ScreenAnalytics.HealthReportSickStepTwo;


	public string SubtitleText => TextService.Format(Messages.Messages.healthreportsicksteptwo_explanation_title, TextType.Title);
	public string Description => TextService.Format(Messages.Messages.healthreportsicksteptwo_explanation_body, TextType.Body);
	public string ButtonContinueText => TextService.Format(Messages.Messages.healthreportsicksteptwo_explanation_continue_action, TextType.Action);
	public string ImageResource => (string)new OpcoOverrideString("report_sick_image", "report_sick_image", "");
	public Color SubtitleTextTintColor => ColorSets.TitleText;


	public IMvxAsyncCommand ContinueCommand => new MvxAsyncCommand(ExecuteContinueCommandAsync);

	public HealthReportSickStepTwoViewModel(ITemporaryDataService temporaryDataService)
	{
		_temporaryDataService = temporaryDataService;
	}

	public override string GetAnalyticsComponentName() => AnalyticsComponentName;

	protected override void SaveStateToBundle(IMvxBundle bundle)
	{
		base.SaveStateToBundle(bundle);
		SaveStateToBundle(bundle, nameof(_sicknessType), _sicknessType);
		SaveStateToBundle(bundle, nameof(_sicknessTypeAlreadySet), _sicknessTypeAlreadySet);
	}

	protected override void ReloadFromBundle(IMvxBundle state)
	{
		base.ReloadFromBundle(state);
		_sicknessType = ReloadFromBundle(state, nameof(_sicknessType), _sicknessType);
		_sicknessTypeAlreadySet = ReloadFromBundle(state, nameof(_sicknessTypeAlreadySet), _sicknessTypeAlreadySet);
	}

	/// <summary>
	/// Being async void, the caller does not wait for the load to finish. The flag is set before
	/// the await, so a repeat appearance during the load does not start a second one.
	/// </summary>
	public override async void TabAppeared()
	{
		base.TabAppeared();
		if (!_sicknessTypeAlreadySet)
		{
			_sicknessTypeAlreadySet = true;
			_sicknessType = await _temporaryDataService.LoadSelection<SicknessType>(ChosenSicknessTypeParameterKey);
		}
	}

	private async Task ExecuteContinueCommandAsync()
	{
		// The tab bar closes itself when either step sends this close-parent message.
		await PublishCloseParent(false);
	}
}
