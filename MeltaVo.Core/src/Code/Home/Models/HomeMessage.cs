/*
 * A bindable model for a home-screen card: background image or animation, title, two body texts,
 * two buttons, colors and an optional date. Every settable display property goes through
 * SetProperty, so bindings are notified when a value changes. Button actions are supplied from
 * outside as commands. DateText formats Date as a time when it falls today, and as a short day and
 * month for any other day.
 */
using System.Drawing;
using System.Globalization;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MileFen.Core.Extensions;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Common.Models;
using MeltaVo.Core.Code.Home.Models.ViewDefinitions;

namespace MeltaVo.Core.Code.Home.Models;

public class HomeMessage : MvxNotifyPropertyChanged, IExhaustedCard
{
    private const string _dateFormatShortToday = "HH:mm";
    private const string _dateFormatShortPast = "d MMM";
    /// <summary>
    /// Created once in the constructor, so DateText keeps using the culture in effect when the card
    /// was built.
    /// </summary>
    private CultureInfo _cultureInfo;
    
    private string _backgroundImageResource;
    private string _backgroundAnimationResource;
    private string _imageButtonImageResource;
    private string _titleText;
    private string _bodyText;
    private string _secondBodyText;
    private string _leftButtonText;
    private string _rightButtonText;
    private bool _showSnowflakes;
    /// <summary>
    /// The background starts as the per-variant white; the side bar, border and overlay start
    /// transparent, and every tint starts as the title text color. A message therefore only needs
    /// to set the colors it changes.
    /// </summary>
    private MileFen.Core.Colors.RgnColor _backgroundColor = new OpcoOverrideColor(OpcoColors.SolneriaColors.UIWhite, OpcoColors.RalrenorColors.UIWhite, OpcoColors.PrinoraColors.UIWhite);
    private Color _verticalSideBarColor = Color.Transparent;
    private Color _borderColor = Color.Transparent;
    private Color _overlayColorForImageAndAnimation = Color.Transparent;
    private Color _titleTextTintAndIconColor = ColorSets.TitleText;
    private Color _contentTintColor = ColorSets.TitleText;
    private Color _buttonTintColor = ColorSets.TitleText;

    public HomeMessage()
    {
        _cultureInfo = DateTimeExtensions.CreateCultureInfo();
    }

    public MileFen.Core.Colors.RgnColor BackgroundColor
    {
        get => _backgroundColor;
        // SetProperty stores the value and raises PropertyChanged only when the new value differs
        // from the old one.
        set => SetProperty(ref _backgroundColor, value);
    }

    public Color VerticalSideBarColor
    {
        get => _verticalSideBarColor;
        set => SetProperty(ref _verticalSideBarColor, value);
    }

    public Color BorderColor
    {
        get => _borderColor;
        set => SetProperty(ref _borderColor, value);
    }

    public Color OverlayColorForImageAndAnimation
    {
        get => _overlayColorForImageAndAnimation;
        set => SetProperty(ref _overlayColorForImageAndAnimation, value);
    }

    public Color TitleTextTintAndIconColor
    {
        get => _titleTextTintAndIconColor;
        set => SetProperty(ref _titleTextTintAndIconColor, value);
    }

    public Color ContentTintColor
    {
        get => _contentTintColor;
        set => SetProperty(ref _contentTintColor, value);
    }

    public Color ButtonTintColor
    {
        get => _buttonTintColor;
        set => SetProperty(ref _buttonTintColor, value);
    }

    public string BackgroundImageResource
    {
        get => _backgroundImageResource;
        set => SetProperty(ref _backgroundImageResource, value);
    }
    public string BackgroundAnimationResource
    {
        get => _backgroundAnimationResource;
        set => SetProperty(ref _backgroundAnimationResource, value);
    }
    public string ImageButtonImageResource
    {
        get => _imageButtonImageResource;
        set => SetProperty(ref _imageButtonImageResource, value);
    }
    public string TitleText
    {
        get => _titleText;
        set => SetProperty(ref _titleText, value);
    }
    public string BodyText
    {
        get => _bodyText;
        set => SetProperty(ref _bodyText, value);
    }
    public string SecondBodyText
    {
        get => _secondBodyText;
        set => SetProperty(ref _secondBodyText, value);
    }
    public string LeftButtonText
    {
        get => _leftButtonText;
        set => SetProperty(ref _leftButtonText, value);
    }
    public string RightButtonText
    {
        get => _rightButtonText;
        set => SetProperty(ref _rightButtonText, value);
    }
    public bool ShowSnowflakes
    {
        get => _showSnowflakes;
        set => SetProperty(ref _showSnowflakes, value);
    }

    /// <summary>
    /// Assigned by whoever builds the message. None is created here, so an unassigned command stays
    /// null.
    /// </summary>
    public IMvxAsyncCommand ImageButtonClickCommand { get; set; }
    public IMvxAsyncCommand LeftButtonClickCommand { get; set; }
    public IMvxAsyncCommand RightButtonClickCommand { get; set; }

    public string LegacyMessageIdentifier { get; set; }

    public System.DateTime? Date { get; set; }

    /// <summary>
    /// Derived from Date and excluded from Newtonsoft.Json serialization, so only Date itself is
    /// serialized.
    /// </summary>
    [JsonIgnore]
    public string DateText 
    {
        get
        { 
            // Without a date the card shows an empty string.
            if (!Date.HasValue)
            {
                return string.Empty;
            }

            // Only the calendar day is compared with today's local date. A date today at 14:05
            // shows "14:05". Yesterday, tomorrow or any other day shows the day number and the
            // culture's abbreviated month. The year is never shown, so a date exactly a year ago
            // looks the same as one this year.
            return Date.Value.Convert(System.DateTime.Today == Date.Value.Date ? _dateFormatShortToday : _dateFormatShortPast, _cultureInfo);
        }
    }
}
