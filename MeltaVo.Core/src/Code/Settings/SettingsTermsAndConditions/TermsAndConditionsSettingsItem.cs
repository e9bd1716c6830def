/*
 * Display item for one terms or privacy document, chosen by TermsAndConditionsType. The item maps
 * that type to a localized action title through a text service resolved from the dependency
 * container. It also exposes a fixed text tint colour and a fixed right image resource name for
 * the list row.
 */
using System;
using System.Drawing;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Settings.Common.Models;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Settings.SettingsTermsAndConditions
{
    public class TermsAndConditionsSettingsItem
    {
        private readonly ITextService _textService;

        public TermsAndConditionsSettingsItem()
        {
            // The service is resolved at construction, so the container must be set up before an
            // item is created.
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        public TermsAndConditionsType TermsAndConditionsType { get; set; }

        public string Title
        {
            get
            {
                // The title is formatted again on each read. There are five labelled types, and
                // any other value falls through to an empty string.
                switch (TermsAndConditionsType)
                {
                    case TermsAndConditionsType.General:
                        return _textService.Format(Messages.Messages.settingstermsconditions_item_generalterms_action,
                            TextType.Action);
                    case TermsAndConditionsType.Employee:
                        return _textService.Format(
                            Messages.Messages.settingstermsconditions_item_employeeterms_action,
                            TextType.Action);
                    case TermsAndConditionsType.App:
                        return _textService.Format(Messages.Messages.settingstermsconditions_item_appterms_action,
                            TextType.Action);
                    case TermsAndConditionsType.PrivacyStatement:
                        return _textService.Format(
                            Messages.Messages.settingstermsconditions_item_privacystatement_action,
                            TextType.Action);
                    case TermsAndConditionsType.DigitalOnboarding:
                        return _textService.Format(
                            Messages.Messages.settingstermsconditions_item_digitalonboardingterms_action,
                            TextType.Action);
                }

                return string.Empty;
            }
        }

        public Color TextTintColor
        {
            // The colour is read from ColorSets on every access rather than captured once.
            get => ColorSets.TitleText;
        }

        public string RightImageResource
        {
            get => "basic_external";
        }
    }
}
