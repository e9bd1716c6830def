/*
 * Holds the bindable state of one selectable identity-document option. Its label, image, height
 * and colours are derived from DocumentType, DocumentCountryDescription and IsChecked. The setters
 * of the two stored values raise notifications for the computed properties that depend on them.
 */
using System.Drawing;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Utils;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class IdentificationDocumentTypeState : MvxNotifyPropertyChanged
{
    private readonly ITextService _textService;

    private string _documentCountryDescription;

    private bool _isChecked;

    /// <summary>
    /// Built anew on each read from three per-palette values through OpcoOverrideColor; being
    /// static, it is shared by every option.
    /// </summary>
    public static Color SelectedBackgroundColor => new OpcoOverrideColor(SolneriaColors.UIPrimaryTint7, RalrenorColors.UIInformation10, ColorUtils.UndefinedColor);

    public static Color UnselectedBackgroundColor => new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);

    /// <summary>
    /// Any type other than Passport gets the ID-card image; HeightImageView follows the same split,
    /// 150 versus 70.
    /// </summary>
    public string ImageResource => DocumentType == IdentificationDocumentType.Passport ? "passport_front" : "id_card_small";

    public Color BorderColor => IsChecked ? ColorSets.BrandColor : new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, PrinoraColors.Grey20);

    public Color TextTintColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, ColorSets.BrandColor);

    public float HeightImageView => DocumentType == IdentificationDocumentType.Passport ? 150 : 70;

    /// <summary>
    /// A plain property with no notification, so changing it later does not refresh Text,
    /// ImageResource or HeightImageView.
    /// </summary>
    public IdentificationDocumentType DocumentType { get; set; }

    public string DocumentCountryDescription
    {
        get => _documentCountryDescription;
        set
        {
            // Text is computed from this value, so its change has to be raised separately.
            SetProperty(ref _documentCountryDescription, value);
            RaisePropertyChanged(nameof(Text));
        }
    }

    public string Text
    {
        get
        {
            // Inserts DocumentCountryDescription into either the passport message or the
            // identity-card message, formatted as an action text.
            return DocumentType == IdentificationDocumentType.Passport
                ? _textService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selectdocument_option_password, TextType.Action, DocumentCountryDescription)
                : _textService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selectdocument_option_identitycard, TextType.Action, DocumentCountryDescription);
        }
    }

    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            SetProperty(ref _isChecked, value);
            // BorderColor switches to the brand colour when the option is checked, so it must be
            // raised again.
            RaisePropertyChanged(nameof(BorderColor));
        }
    }

    public IdentificationDocumentTypeState()
    {
        // Resolved from the container so that the parameterless constructor works; Text depends on
        // it.
        _textService = DependencyUtils.Resolve<ITextService>();
    }
}
