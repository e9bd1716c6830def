/*
 * Models one row of the online onboarding timeline as a bindable view model: a header, a flow
 * step, an error or a finish row, chosen by EntityType and OnlineFlowType. Callers fill the plain
 * state properties (flow type, step, status, errors, sign methods, Interactable, IsActive), and
 * every text, icon, colour and visibility property is recomputed from them on each read rather
 * than stored. Texts come from the resolved ITextService, error texts from MessageUtils, and the
 * identity document wording from a static value on OnlineOnboardingOverviewViewModel, so every row
 * reads the same document choice. Only TipTextVisible, OpacityOverlayVisible and AnimationVisible
 * raise change notifications; the first two of these that feed other getters also announce the
 * derived properties that read them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Utils;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.Overview;

/// <summary>
/// Extends MvxNotifyPropertyChanged so the flag setters can notify bindings; the plain
/// auto-properties below raise nothing when set, so changing them after binding does not by itself
/// announce the derived text, colour or visibility properties that depend on them.
/// </summary>
public class TimelineEntity : MvxNotifyPropertyChanged
{
    /// <summary>
    /// Resolved once in the constructor and shared by every text getter; each read formats afresh,
    /// so texts are never cached on the entity.
    /// </summary>
    private readonly ITextService _textService;
    /// <summary>
    /// Raw tip flag; readers go through TipTextVisible, which masks it to false whenever TipText
    /// comes back empty.
    /// </summary>
    private bool _tipTextVisible;
    private bool _opacityOverlayVisible;
    /// <summary>
    /// Drives IconVisible for Step rows, which is why its setter also announces IconVisible.
    /// </summary>
    private bool _animationVisible;

    public TimelineEntity()
    {
        // Resolution happens at construction time, so ITextService must be registered with the
        // container before any entity is created.
        _textService = DependencyUtils.Resolve<ITextService>();
    }

    /// <summary>
    /// OnlineFlowType decides whether the Identification* or Admin* members feed TitleText and
    /// BodyText, but ButtonText, the colour getters and all Second* members read AdminFlowError and
    /// AdminFlowStep regardless of the flow type.
    /// </summary>
    public OnlineFlowType OnlineFlowType { get; set; }
    public TimelineEntityType EntityType { get; set; }
    public OnlineOnboardingProcessStatus ProcessStatus { get; set; }
    public FlowStepStatus FlowStepStatus { get; set; }
    public IdentificationFlowStep IdentificationFlowStep { get; set; }
    public AdminFlowStep AdminFlowStep { get; set; }
    public IdentificationFlowError IdentificationFlowError { get; set; }
    public AdminFlowStepError AdminFlowError { get; set; }
    /// <summary>
    /// Order matters: ButtonText looks at the first entry, SecondBodyText and SecondButtonText at
    /// the last, and all of them only when there are more than two... more than one entry. A null
    /// list counts as fewer than two, because the lifted comparison null &gt; 1 evaluates to false.
    /// </summary>
    public List<SignMethodType> AllowedSignMethods { get; set; }
    /// <summary>
    /// Read only by SecondTitleText, where null is treated the same as Idin.
    /// </summary>
    public SignMethodType? SelectedSignMethod { get; set; }
    public bool Interactable { get; set; }
    public bool IsActive { get; set; }

    /// <summary>
    /// Evaluated on every read from the static chosen document type: Passport yields the passport
    /// wording, any other value yields the identity card wording. It is passed as a format argument
    /// to several titles and bodies.
    /// </summary>
    private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
        ? _textService.Format(Messages.Messages.onboarding_online_identification_passport_text, TextType.Default)
        : _textService.Format(Messages.Messages.onboarding_online_identification_identitycard_text, TextType.Default);

    /// <summary>
    /// Branches on EntityType in the order Title, Finished, Step, Error; any combination that
    /// matches no branch returns an empty string, for example a Step row whose identification step
    /// is Unknown, or an identification Error row whose IdentificationFlowError is None.
    /// </summary>
    public string TitleText
    {
        get
        {
            if (EntityType == TimelineEntityType.Title)
            {
                return OnlineFlowType == OnlineFlowType.IdentificationFlow ? _textService.Format(Messages.Messages.onboarding_online_identification_timeline_header_title, TextType.Title) : _textService.Format(Messages.Messages.onboarding_online_administration_timeline_header_title, TextType.Title);
            }

            if (EntityType == TimelineEntityType.Finished)
            {
                // Finished rows use the identification finish title whichever flow they belong to.
                return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_finish_title, TextType.Title);
            }

            if (EntityType == TimelineEntityType.Step)
            {
                if (OnlineFlowType == OnlineFlowType.IdentificationFlow)
                {
                    if (IdentificationFlowStep == IdentificationFlowStep.UploadIdentityDocument)
                    {
                        // The upload title embeds the document wording, e.g. a passport choice
                        // inserts the passport text into the format.
                        return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_uploadidentity_title, TextType.Title, _documentTypeText);
                    }

                    if (IdentificationFlowStep == IdentificationFlowStep.UploadSelfie)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_uploadselfie_title, TextType.Title);
                    }

                    if (IdentificationFlowStep == IdentificationFlowStep.VerifyIdentity)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_verify_title, TextType.Title);
                    }
                }
                else if (OnlineFlowType == OnlineFlowType.AdministrationFlow)
                {
                    if (AdminFlowStep == AdminFlowStep.PersonalInformation)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_personalinformation_title, TextType.Title);
                    }

                    if (AdminFlowStep == AdminFlowStep.Lbv)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_lbv_title, TextType.Title);
                    }

                    if (AdminFlowStep == AdminFlowStep.Vud)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_vud_title, TextType.Title);
                    }

                    if (AdminFlowStep == AdminFlowStep.Sign)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_sign_title, TextType.Title);
                    }

                    if (AdminFlowStep == AdminFlowStep.VerifyInformation)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_verify_title, TextType.Title);
                    }
                }
            }

            if (EntityType == TimelineEntityType.Error)
            {
                if (OnlineFlowType == OnlineFlowType.IdentificationFlow)
                {
                    if (IdentificationFlowError != IdentificationFlowError.None)
                    {
                        // Identification errors with a non-None value pass the document wording so
                        // the error text can name the document.
                        return MessageUtils.GetTitleText(IdentificationFlowError, _textService, _documentTypeText);
                    }
                }
                else if (OnlineFlowType == OnlineFlowType.AdministrationFlow)
                {
                    // Administration errors are passed straight through with no None check here,
                    // leaving the None case to MessageUtils.
                    return MessageUtils.GetTitleText(AdminFlowError, _textService, TextType.Title);
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Title rows never get body text and fall through to the empty string; for the two upload
    /// steps a Pending status swaps in the verify variants of the body.
    /// </summary>
    public string BodyText
    {
        get
        {
            if (EntityType == TimelineEntityType.Step)
            {
                if (OnlineFlowType == OnlineFlowType.IdentificationFlow)
                {
                    if (IdentificationFlowStep == IdentificationFlowStep.UploadIdentityDocument)
                    {
                        if (FlowStepStatus == FlowStepStatus.Pending)
                        {
                            return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_uploadidentity_body_verify, TextType.Body);
                        }

                        return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_uploadidentity_body, TextType.Body);
                    }

                    if (IdentificationFlowStep == IdentificationFlowStep.UploadSelfie)
                    {
                        if (FlowStepStatus == FlowStepStatus.Pending)
                        {
                            return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_uploadselfie_body_verify, TextType.Body);
                        }

                        return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_uploadselfie_body, TextType.Body, _documentTypeText);
                    }

                    if (IdentificationFlowStep == IdentificationFlowStep.VerifyIdentity)
                    {
                        // The verify step shows the notification body while the tip is visible and
                        // the document-specific body otherwise, which is why the TipTextVisible
                        // setter announces BodyText.
                        if (TipTextVisible)
                        {
                            return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_verify_body_notification, TextType.Body);
                        }

                        return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_verify_body, TextType.Body, _documentTypeText);
                    }
                }
                else if (OnlineFlowType == OnlineFlowType.AdministrationFlow)
                {
                    if (AdminFlowStep == AdminFlowStep.PersonalInformation)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_personalinformation_body, TextType.Body);
                    }

                    if (AdminFlowStep == AdminFlowStep.Lbv)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_lbv_body, TextType.Body);
                    }

                    if (AdminFlowStep == AdminFlowStep.Vud)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_vud_body, TextType.Body);
                    }

                    if (AdminFlowStep == AdminFlowStep.Sign)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_sign_body, TextType.Body);
                    }

                    if (AdminFlowStep == AdminFlowStep.VerifyInformation)
                    {
                        return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_verify_body, TextType.Body);
                    }
                }
            }

            if (EntityType == TimelineEntityType.Error)
            {
                if (OnlineFlowType == OnlineFlowType.IdentificationFlow)
                {
                    if (IdentificationFlowError != IdentificationFlowError.None)
                    {
                        return MessageUtils.GetBodyText(IdentificationFlowError, _textService, _documentTypeText);
                    }
                }
                else if (OnlineFlowType == OnlineFlowType.AdministrationFlow)
                {
                    // Unlike TitleText, the administration error body also receives the document
                    // wording.
                    return MessageUtils.GetBodyText(AdminFlowError, _textService, TextType.Body, _documentTypeText);
                }
            }

            // Only a successful finish has body text; any other process status returns empty,
            // which also keeps BodyTextVisible false for that row.
            if (EntityType == TimelineEntityType.Finished)
            {
                if (ProcessStatus == OnlineOnboardingProcessStatus.Success)
                {
                    return _textService.Format(Messages.Messages.onboarding_online_identification_timeline_finish_body, TextType.Body);
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Always the verify tip message, whatever the row's type or step; TipTextVisible uses it only
    /// to check for emptiness.
    /// </summary>
    public string TipText => _textService.Format(Messages.Messages.onboarding_online_identification_timeline_verify_body_tip, TextType.Body);

    /// <summary>
    /// Picks the primary action label by precedence: minimal-age error first, then the iDIN label,
    /// else the default start label. Example: a Sign step with [Idin, Otp] shows the iDIN label,
    /// [Otp, Idin] or a single [Idin] shows the default label.
    /// </summary>
    public string ButtonText
    {
        get
        {
            // Checked before any step test, so a minimal-age error overrides the label on every
            // row type.
            if (AdminFlowError == AdminFlowStepError.MinimalAgeInvalid)
            {
                return _textService.Format(Messages.Messages.onboarding_online_timeline_start_minimalageinvalid_button_action, TextType.Action);
            }

            // The Count check goes through the null-conditional, so a null list makes the whole
            // condition false instead of throwing.
            if ((AdminFlowStep == AdminFlowStep.Sign) &&
                (AllowedSignMethods?.Count > 1))
            {
                if (AllowedSignMethods?.First() == SignMethodType.Idin)
                {
                    return _textService.Format(Messages.Messages.onboarding_online_timeline_start_idin_button_action, TextType.Action);
                }
            }

            return _textService.Format(Messages.Messages.onboarding_online_timeline_start_button_action, TextType.Action);
        }
    }

    /// <summary>
    /// True when either the action button or the body text is visible, letting a view hide the
    /// shared container when both are hidden.
    /// </summary>
    public bool BodyTextOrActionButtonVisible => ActionButtonVisible || BodyTextVisible;

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is (Interactable &amp;&amp; IsActive) || (Sign
    /// step &amp;&amp; Pending). Example: an inactive Sign step that is Pending still shows the
    /// button, while an interactable but inactive non-Sign step does not.
    /// </summary>
    public bool ActionButtonVisible =>
        (Interactable && IsActive) || AdminFlowStep == AdminFlowStep.Sign &&
        FlowStepStatus == FlowStepStatus.Pending;

    /// <summary>
    /// With &amp;&amp; binding tighter than ||, Finished and Step rows always get the upper
    /// connector, a Title row only in the administration flow, and Error rows never.
    /// </summary>
    public bool TopTimeLineVisible => EntityType == TimelineEntityType.Finished ||
                                      EntityType == TimelineEntityType.Step ||
                                      EntityType == TimelineEntityType.Title &&
                                      OnlineFlowType == OnlineFlowType.AdministrationFlow;

    /// <summary>
    /// Evaluates true for Title and Step rows and false for Finished and Error rows, so the finish
    /// row ends the line below it.
    /// </summary>
    public bool BottomTimeLineVisible => EntityType == TimelineEntityType.Title ||
                                         EntityType == TimelineEntityType.Step ||
                                         EntityType == TimelineEntityType.Title &&
                                         OnlineFlowType == OnlineFlowType.AdministrationFlow;

    /// <summary>
    /// Never true when BodyText is empty; otherwise true for the active row, any Error row, a
    /// successful Finished row, a pending VerifyIdentity, Unknown or UploadSelfie step, or a
    /// pending VerifyInformation step. Example: an inactive pending UploadSelfie step shows its
    /// body, an inactive pending UploadIdentityDocument step does not. The identification step
    /// tests are not gated by OnlineFlowType.
    /// </summary>
    public bool BodyTextVisible =>
        string.IsNullOrEmpty(BodyText) == false &&
        (IsActive ||
         EntityType == TimelineEntityType.Error ||
         EntityType == TimelineEntityType.Finished &&
         ProcessStatus == OnlineOnboardingProcessStatus.Success ||
         (IdentificationFlowStep == IdentificationFlowStep.VerifyIdentity ||
          IdentificationFlowStep == IdentificationFlowStep.Unknown ||
          IdentificationFlowStep == IdentificationFlowStep.UploadSelfie) &&
         FlowStepStatus == FlowStepStatus.Pending ||
         AdminFlowStep == AdminFlowStep.VerifyInformation &&
         FlowStepStatus == FlowStepStatus.Pending);

    public bool TipTextVisible
    {
        // An empty tip text forces false regardless of the stored flag, so the view never shows an
        // empty tip.
        get => string.IsNullOrEmpty(TipText) ? false : _tipTextVisible;
        set
        {
            SetProperty(ref _tipTextVisible, value);
            RaisePropertyChanged(() => TipTextVisible);
            // BodyText for the verify step depends on this flag, so its change is announced
            // together with the flag itself.
            RaisePropertyChanged(() => BodyText);
        }
    }

    /// <summary>
    /// Only Title and Finished rows carry an illustration: Title picks one of two names by flow
    /// type, Finished a fixed one, and every other row gets an empty string.
    /// </summary>
    public string ImageResourceIllustration
    {
        get
        {
            if (EntityType == TimelineEntityType.Title)
            {
                // OpcoOverrideString values are returned where a string is expected, so they
                // convert implicitly to string here.
                return OnlineFlowType == OnlineFlowType.IdentificationFlow ? new OpcoOverrideString("badge", string.Empty, string.Empty) : new OpcoOverrideString("drawing", string.Empty, string.Empty);
            }

            if (EntityType == TimelineEntityType.Finished)
            {
                return new OpcoOverrideString("running", string.Empty, string.Empty);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// ActiveStep reads this flag to decide whether the administration header counts as active.
    /// </summary>
    public bool OpacityOverlayVisible
    {
        get => _opacityOverlayVisible;

        set
        {
            SetProperty(ref _opacityOverlayVisible, value);
            RaisePropertyChanged(() => OpacityOverlayVisible);
        }
    }

    public bool AnimationVisible
    {
        get => _animationVisible;

        // Announcing IconVisible keeps Step icons in sync, because a Step row hides its icon while
        // the animation runs.
        set
        {
            SetProperty(ref _animationVisible, value);
            RaisePropertyChanged(() => AnimationVisible);
            RaisePropertyChanged(() => IconVisible);
            RaisePropertyChanged(() => BodyText);
        }
    }

    /// <summary>
    /// Error rows always show their icon, Step rows show it only while no animation is shown, and
    /// Title and Finished rows never do.
    /// </summary>
    public bool IconVisible
    {
        get
        {
            if (EntityType == TimelineEntityType.Error)
            {
                return true;
            }

            if (EntityType == TimelineEntityType.Step)
            {
                return !AnimationVisible;
            }

            return false;
        }
    }

    /// <summary>
    /// True only for the administration header row while its opacity overlay is hidden;
    /// identification headers, steps, errors and finish rows are never active here.
    /// </summary>
    public bool ActiveStep
    {
        get
        {
            if (OnlineFlowType == OnlineFlowType.AdministrationFlow &&
                EntityType == TimelineEntityType.Title &&
                OpacityOverlayVisible == false)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Fixed resource name for the pending animation, the same for every row.
    /// </summary>
    public string AnimationResourcePendingState => "pendinganimation";

    /// <summary>
    /// For steps, NotStarted and Error share the radio icon (selected when active, idle otherwise),
    /// Success shows a check and Pending a clock; any other step status, and Title and Finished
    /// rows, return null so no icon resource is named.
    /// </summary>
    public string ImageResourceIcon
    {
        get
        {
            if (EntityType == TimelineEntityType.Step)
            {
                if (FlowStepStatus == FlowStepStatus.NotStarted || FlowStepStatus == FlowStepStatus.Error)
                {
                    if (IsActive)
                    {
                        return "radio_button_selected";
                    }

                    return "radio_button_idle";
                }

                if (FlowStepStatus == FlowStepStatus.Success)
                {
                    return "basic_check";
                }

                if (FlowStepStatus == FlowStepStatus.Pending)
                {
                    return "basic_clock";
                }
            }


            if (EntityType == TimelineEntityType.Error)
            {
                // A minimal-age error shows the selected radio icon instead of the close icon used
                // for every other error.
                if (AdminFlowError == AdminFlowStepError.MinimalAgeInvalid)
                {
                    return "radio_button_selected";
                }

                return "basic_close";
            }

            return null;
        }
    }

    /// <summary>
    /// Mirrors the branches of ImageResourceIcon so each icon gets a matching tint; each
    /// OpcoOverrideColor lists the Solneria, Ralrenor and Prinora colours in that order.
    /// </summary>
    public Color IconTintColor
    {
        get
        {
            if (EntityType == TimelineEntityType.Step)
            {
                if (FlowStepStatus == FlowStepStatus.NotStarted || FlowStepStatus == FlowStepStatus.Error)
                {
                    if (IsActive)
                    {
                        return new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.BrandPrimary1, PrinoraColors.BrandPrimary1);
                    }

                    return new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, PrinoraColors.Grey40);
                }

                if (FlowStepStatus == FlowStepStatus.Success)
                {
                    return ColorSets.Positive;
                }

                if (FlowStepStatus == FlowStepStatus.Pending)
                {
                    return new OpcoOverrideColor(SolneriaColors.BrandSenary, RalrenorColors.BrandPrimary1, PrinoraColors.BrandPrimary1);
                }
            }

            if (EntityType == TimelineEntityType.Error)
            {
                if (AdminFlowError == AdminFlowStepError.MinimalAgeInvalid)
                {
                    return new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UINegative, PrinoraColors.UINegative);
                }

                // Only the Ralrenor brand differs for interactable errors and uses its brand
                // colour; the others keep Negative.
                if (Interactable)
                {
                    return new OpcoOverrideColor(ColorSets.Negative, RalrenorColors.BrandPrimary1, ColorSets.Negative);
                }

                return ColorSets.Negative;
            }

            // Title, Finished and unmatched Step statuses end here with the idle grey set.
            return new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, PrinoraColors.Grey40);
        }
    }

    /// <summary>
    /// For Title rows both named flow types take the tertiary set; only a flow type outside those
    /// two reaches the secondary set below.
    /// </summary>
    public Color TitleTextTintColor
    {
        get
        {
            if (EntityType == TimelineEntityType.Title)
            {
                if (OnlineFlowType == OnlineFlowType.IdentificationFlow || OnlineFlowType == OnlineFlowType.AdministrationFlow)
                {
                    return new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
                }

                return new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
            }

            if (EntityType == TimelineEntityType.Finished)
            {
                return new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
            }

            if (EntityType == TimelineEntityType.Step)
            {
                if (FlowStepStatus == FlowStepStatus.NotStarted || FlowStepStatus == FlowStepStatus.Error)
                {
                    // An active not-started or failed step gets the highlight colours; inactive
                    // ones are greyed.
                    if (IsActive)
                    {
                        return new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIGrey60, PrinoraColors.UIWarning);
                    }

                    return new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey50, PrinoraColors.Grey40);
                }

                // Success and Pending both use the shared title text colour, so only not-started
                // or failed steps vary by activity.
                if (FlowStepStatus == FlowStepStatus.Success)
                {
                    return ColorSets.TitleText;
                }

                if (FlowStepStatus == FlowStepStatus.Pending)
                {
                    return ColorSets.TitleText;
                }
            }

            if (EntityType == TimelineEntityType.Error)
            {
                // A minimal-age error keeps brand colouring for Solneria and Ralrenor rather than
                // the Negative colour every other error uses.
                if (AdminFlowError == AdminFlowStepError.MinimalAgeInvalid)
                {
                    return new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIGrey60, PrinoraColors.UINegative);
                }

                return ColorSets.Negative;
            }

            return new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey60, PrinoraColors.Grey40);
        }
    }

    /// <summary>
    /// Prinora has no timeline view background and gets the undefined colour.
    /// </summary>
    public Color BackgroundColorTimelineView => new OpcoOverrideColor(SolneriaColors.UITertiaryTint110, RalrenorColors.UIGrey30, ColorUtils.UndefinedColor);

    /// <summary>
    /// Only Title and Finished rows have their own body colours; identification headers use white
    /// body text for Solneria and Prinora against their coloured header background.
    /// </summary>
    public Color BodyTextTintColor
    {
        get
        {
            if (EntityType == TimelineEntityType.Title)
            {
                return OnlineFlowType == OnlineFlowType.IdentificationFlow
                    ? new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIGrey60, PrinoraColors.UIWhite)
                    : new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.Grey40);
            }

            if (EntityType == TimelineEntityType.Finished)
            {
                return new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
            }

            return ColorSets.TitleText;
        }
    }

    public Color TipTextTintColor => ColorSets.SubtleBodyText;

    /// <summary>
    /// Only the Ralrenor brand draws a side bar, with a colour per header flow and one for the
    /// finish row; every other brand and row gets the undefined colour.
    /// </summary>
    public Color VerticalSideBarColor
    {
        get
        {
            if (EntityType == TimelineEntityType.Title)
            {
                switch (OnlineFlowType)
                {
                    case OnlineFlowType.IdentificationFlow:
                        return new OpcoOverrideColor(ColorUtils.UndefinedColor, RalrenorColors.BrandPrimary1, ColorUtils.UndefinedColor);
                    case OnlineFlowType.AdministrationFlow:
                        return new OpcoOverrideColor(ColorUtils.UndefinedColor, RalrenorColors.BrandSecondary1, ColorUtils.UndefinedColor);
                    default:
                        return ColorUtils.UndefinedColor;
                }
            }

            if (EntityType == TimelineEntityType.Finished)
            {
                return new OpcoOverrideColor(ColorUtils.UndefinedColor, RalrenorColors.BrandPrimary2, ColorUtils.UndefinedColor);
            }

            return ColorUtils.UndefinedColor;
        }
    }

    /// <summary>
    /// Headers and the finish row are coloured by flow type, steps by status, and error rows by
    /// error kind; anything unmatched falls back to white for all brands.
    /// </summary>
    public Color BackgroundColor
    {
        get
        {
            if (EntityType == TimelineEntityType.Title)
            {
                switch (OnlineFlowType)
                {
                    case OnlineFlowType.IdentificationFlow:
                        return new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
                    case OnlineFlowType.AdministrationFlow:
                        return new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIWhite, PrinoraColors.BrandPrimary1);
                    default:
                        return new OpcoOverrideColor(SolneriaColors.BrandQuaternary, RalrenorColors.UIWhite, ColorUtils.UndefinedColor);
                }
            }

            if (EntityType == TimelineEntityType.Finished)
            {
                return new OpcoOverrideColor(SolneriaColors.BrandQuaternary, RalrenorColors.UIWhite, ColorUtils.UndefinedColor);
            }

            if (EntityType == TimelineEntityType.Step)
            {
                if (FlowStepStatus == FlowStepStatus.NotStarted)
                {
                    return new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
                }

                if (FlowStepStatus == FlowStepStatus.Pending)
                {
                    return new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIInformation10, PrinoraColors.UIWhite);
                }

                if (FlowStepStatus == FlowStepStatus.Success)
                {
                    // Success is drawn as Positive blended 20 with white for Solneria; the Ralrenor
                    // and Prinora brands use fixed colours.
                    return new OpcoOverrideColor(ColorSets.Positive.BlendWithWhite(20), RalrenorColors.UIPositive10, PrinoraColors.UIWhite);
                }

                if (FlowStepStatus == FlowStepStatus.Error &&
                    (IsActive || Interactable))
                {
                    return new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UINegative10, PrinoraColors.UIWhite);
                }
            }

            if (EntityType == TimelineEntityType.Error)
            {
                // All administration errors except minimal age use a red-tinted background;
                // minimal age keeps a white one for Solneria and Prinora.
                if (AdminFlowError != AdminFlowStepError.MinimalAgeInvalid)
                {
                    return new OpcoOverrideColor(ColorSets.Negative.BlendWithWhite(20), RalrenorColors.UINegative10, PrinoraColors.UIWhite);
                }

                return new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UINegative10, PrinoraColors.UIWhite);
            }

            return new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
        }
    }

    /// <summary>
    /// Success, Pending and highlighted failed steps and every Error row get coloured borders;
    /// NotStarted steps, inactive failed steps, Title and Finished rows get the grey set.
    /// </summary>
    public Color BorderColor
    {
        get
        {
            if (EntityType == TimelineEntityType.Step)
            {
                if (FlowStepStatus == FlowStepStatus.Success)
                {
                    return ColorSets.Positive;
                }

                if (FlowStepStatus == FlowStepStatus.Pending)
                {
                    return new OpcoOverrideColor(SolneriaColors.BrandSenary, RalrenorColors.BrandPrimary1, PrinoraColors.BrandPrimary2);
                }

                if (FlowStepStatus == FlowStepStatus.Error &&
                    (IsActive || Interactable))
                {
                    return ColorSets.Negative;
                }
            }

            if (EntityType == TimelineEntityType.Error)
            {
                return ColorSets.Negative;
            }

            return new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, PrinoraColors.Grey30);
        }
    }

    /// <summary>
    /// Checked in order None, MinimalAgeInvalid, MatchingInvalid; any other administration error
    /// picks its title from the chosen sign method.
    /// </summary>
    public string SecondTitleText
    {
        get
        {
            if (AdminFlowError == AdminFlowStepError.None)
            {
                return string.Empty;
            }

            if (AdminFlowError == AdminFlowStepError.MinimalAgeInvalid)
            {
                return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_minimalageinvalid_second_title, TextType.Title);
            }

            if (AdminFlowError == AdminFlowStepError.MatchingInvalid)
            {
                return MessageUtils.GetTitleText(AdminFlowError, _textService, TextType.Title);
            }

            // The pattern matches both Idin and null, so with no selected method the iDIN error
            // title is used; any other method, such as Otp, gives the SMS title.
            if (SelectedSignMethod is SignMethodType.Idin or null)
            {
                return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_error_idin_title, TextType.Title);
            }

            return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_error_sms_title, TextType.Title);
        }
    }

    /// <summary>
    /// Empty for a successful step; without an error it offers the OTP fallback only on a Sign step
    /// with more than one method, and errors choose between OTP and office fallbacks.
    /// </summary>
    public string SecondBodyText
    {
        get
        {
            if (FlowStepStatus == FlowStepStatus.Success)
            {
                return string.Empty;
            }

            if (AdminFlowError == AdminFlowStepError.None)
            {
                if (AdminFlowStep == AdminFlowStep.Sign &&
                    AllowedSignMethods?.Count > 1)
                {
                    return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_no_error_otp_fallback_body, TextType.Body);
                }


                return string.Empty;
            }

            if (AdminFlowError == AdminFlowStepError.MinimalAgeInvalid)
            {
                return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_minimalageinvalid_second_body, TextType.Body);
            }

            if (AdminFlowError == AdminFlowStepError.MatchingInvalid)
            {
                // The null-conditional Count test guarantees a non-null list of two or more before
                // Last() runs. Example: [Idin, Otp] gives the OTP fallback body, [Otp, Idin] the
                // office one.
                if (AllowedSignMethods?.Count > 1 &&
                    AllowedSignMethods.Last() == SignMethodType.Otp)
                {
                    return _textService.Format(
                        Messages.Messages.onboarding_online_administration_timeline_error_MatchingInvalid_otp_fallback_body, TextType.Body, _documentTypeText);
                }

                return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_error_MatchingInvalid_office_fallback_body, TextType.Body, _documentTypeText);
            }

            // Every remaining administration error falls back to the office text without document
            // wording.
            return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_error_office_fallback_body, TextType.Body);
        }
    }

    /// <summary>
    /// Precedence: success and minimal-age errors show no button, a Sign step whose last method is
    /// Otp shows the SMS button, otherwise only an error shows the appointment button.
    /// </summary>
    public string SecondButtonText
    {
        get
        {
            if (FlowStepStatus == FlowStepStatus.Success)
            {
                return string.Empty;
            }

            if (AdminFlowError == AdminFlowStepError.MinimalAgeInvalid)
            {
                return string.Empty;
            }

            if (AdminFlowStep == AdminFlowStep.Sign &&
                AllowedSignMethods?.Count > 1)
            {
                // This check comes before the None test, so a Sign step with [Idin, Otp] shows the
                // SMS button even without an error, while [Otp, Idin] without an error shows none.
                if ((SignMethodType?)AllowedSignMethods.Last() == SignMethodType.Otp)
                {
                    return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_secondbutton_sms_action, TextType.Action);
                }
            }

            if (AdminFlowError == AdminFlowStepError.None)
            {
                return string.Empty;
            }

            return _textService.Format(Messages.Messages.onboarding_online_administration_timeline_secondbutton_appointment_action, TextType.Action);
        }
    }

    /// <summary>
    /// Shown when either the second body or second button has text, so it turns true on error-free
    /// Sign steps as well.
    /// </summary>
    public bool SecondContentVisible => string.IsNullOrEmpty(SecondBodyText) == false ||
                                        string.IsNullOrEmpty(SecondButtonText) == false;

    /// <summary>
    /// Keyed only on the administration error, so the warning icon and second title can be shown
    /// without second body or button content.
    /// </summary>
    public bool SecondIconAndTextVisible => AdminFlowError != AdminFlowStepError.None;

    public string SecondImageResourceIcon
    {
        get
        {
            // The warning icon appears for every administration error, including minimal age;
            // without an error no resource is named.
            if (AdminFlowError != AdminFlowStepError.None)
            {
                return "basic_warning";
            }

            return null;
        }
    }

    public Color SecondIconTintColor
    {
        get
        {
            // The warning icon is tinted Negative for any administration error and greyed
            // otherwise, matching SecondImageResourceIcon's condition.
            if (AdminFlowError != AdminFlowStepError.None)
            {
                return ColorSets.Negative;
            }

            return new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey50, PrinoraColors.Grey40);
        }
    }

    public Color SecondTitleTextTintColor
    {
        get
        {
            // Uses the same error test as the second icon so the title and its icon change colour
            // together.
            if (AdminFlowError != AdminFlowStepError.None)
            {
                return ColorSets.Negative;
            }

            return new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey60, PrinoraColors.Grey40);
        }
    }

    /// <summary>
    /// The second body always uses the shared title text colour, independent of error state.
    /// </summary>
    public Color SecondBodyTextTintColor => ColorSets.TitleText;
}
