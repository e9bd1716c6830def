using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Controls.PickerWheel.Adapter.SimpleAdapters;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.Adjustor;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.Events;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.InputState;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.MultiLingual;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.TimePicker;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.UIDefinitions;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.ViewHolders;
using MeltaVo.Droid.Source.Views.Timesheet;
using Orientation = Android.Widget.Orientation;

namespace MeltaVo.Droid.Source.Widgets
{
    /// <summary>
    /// A view for setting working hours and kilometers for each day of the week.
    /// </summary>
    public class WorkingHoursEditWidgetView : LinearLayout
    {
        /// <summary>
        /// The title of the selection shown above the lines.
        /// <para>
        /// Warning! Fill before use if possible, but no compelling error will be thrown when drawing.
        /// </para>
        /// </summary>
        private string title = string.Empty;

        /// <summary>
        /// The text color of the title of the view.
        /// </summary>
        private Color titleTextColor = Color.Black;
        /// <summary>
        /// The size of the text of the title of the view.
        /// </summary>
        private int titleTextSize = 20;

        /// <summary>
        /// The text color of all labels in the view.
        /// </summary>
        private Color labelTextColor = Color.Black;
        /// <summary>
        /// The text size of all labels in the view.
        /// </summary>
        private int labelTextSize = 15;

        /// <summary>
        /// The text color of the days of the view.
        /// </summary>
        private Color dayTextColor = Color.Black;
        /// <summary>
        /// The text size of the days of the view.
        /// </summary>
        private int dayTextSize = 15;

        /// <summary>
        /// Whether the title is hidden when a day is selected.
        /// </summary>
        private bool hideTitleOnEdit = true;

        /// <summary>
        /// The max width for the lines containing the days.
        /// </summary>
        private int maxLineWidth = 0;
        /// <summary>
        /// The spacing between the individual days.
        /// </summary>
        private int daySpacing = 10;

        /// <summary>
        /// The style used for editing. Changes the touch behavior and the colors of the days.
        /// </summary>
        private HourEditStyle editStyle = HourEditStyle.Billabe;

        /// <summary>
        /// The TextView used for the title.
        /// </summary>
        private AppCompatTextView titleTextView;
        /// <summary>
        /// The container for the days.
        /// </summary>
        private DayLineViewHolder dayViewsHolder;
        /// <summary>
        /// The container for the labels.
        /// </summary>
        private LabelLineViewHolder labelViewsHolder;

        /// <summary>
        /// The wrapping layout for the time picker.
        /// </summary>
        private LinearLayout timePickWrapper;
        /// <summary>
        /// The wrapping layout for the disabled info.
        /// </summary>
        private LinearLayout disabledInfoWrapper;
        /// <summary>
        /// The TextView within <see cref="disabledInfoWrapper"/> used for showing the informaiton.
        /// </summary>
        private AppCompatTextView disabledInfoTextView;
        /// <summary>
        /// The ImageView used for display the disabled icon.
        /// </summary>
        private ImageView disabledIconImageView;
        /// <summary>
        /// The vertical picker wheel used for the hours of the time-picker.
        /// </summary>
        private WheelVerticalPickerView hourWheelView;
        /// <summary>
        /// The vertical picker wheel used for the minutes of the time-picker.
        /// </summary>
        private WheelVerticalPickerView minuteWheelView;
        /// <summary>
        /// The wrapping layout for the kilometer picker.
        /// </summary>
        private LinearLayout kilometerPickWrapper;
        /// <summary>
        /// The vertical picker wheel used for the hundreds of the kilometer-picker.
        /// </summary>
        private WheelVerticalPickerView kilometerHunderdWheelView;
        /// <summary>
        /// The vertical picker wheel used for the tens of the kilometer-picker.
        /// </summary>
        private WheelVerticalPickerView kilometerTenWheelView;
        /// <summary>
        /// The vertical picker wheel used for the ones of the kilometer-picker.
        /// </summary>
        private WheelVerticalPickerView kilometerOneWheelView;

        /// <summary>
        /// The drawable used for displaying a covering foreground icon.
        /// </summary>
        private Drawable disabledForegroundIcon = null;
        /// <summary>
        /// A collection of drawable definitions used for each day state.
        /// </summary>
        private Dictionary<DayBackgroundType, Drawable> dayBackgroundDefinitions = new Dictionary<DayBackgroundType, Drawable>();
        /// <summary>
        /// Whether there should be a information view displayed if a day is disabled.
        /// </summary>
        private bool showDisabledDayInformation = true;
        /// <summary>
        /// The text for the disabled days information view.
        /// </summary>
        private string disabledDayInfoText = string.Empty;
        /// <summary>
        /// The color of the icon and the text for the disabled day information.
        /// </summary>
        private Color disabledForegroundColor = Color.Black;

        /// <summary>
        /// Whether the widget should be used to collect kilometers, instead of using the default time-picker.
        /// </summary>
        private bool useKilometers = false;

        /// <summary>
        /// Whether the widget should allow updating the data.
        /// </summary>
        private bool doUpdateOnPickerChange = true;

        /// <summary>
        /// Whether the widget is currently restoring its instance state.
        /// </summary>
        private bool isRestoringInstanceState = false;

        /// <summary>
        /// Whether to automatically use the first value of the time-picker on the first day selection.
        /// </summary>
        private bool updateTimepickerOnFirstDaySelection = false;

        /// <summary>
        /// Holder for the input state of the view.
        /// </summary>
        private WeekInputState weekInput;

        /// <summary>
        /// The day currently being edited by the user.
        /// </summary>
        private HourEditDay activeDay;
        /// <summary>
        /// Whether there is a current day, or whether the user is working on a fresh widget.
        /// </summary>
        private bool hasActiveDay = false;

        /// <summary>
        /// The current hour value of the time picker.
        /// </summary>
        private int currentHour = 0;
        /// <summary>
        /// The current minute value of the time picker.
        /// </summary>
        private int currentMinute = 0;
        /// <summary>
        /// The current kilometer value of the <see cref="kilometerHunderdWheelView"/>, <see cref="kilometerTenWheelView"/>
        /// and <see cref="kilometerOneWheelView"/> of the kilometer picker.
        /// </summary>
        private int[] currentKilometer = new int[3];

        /// <summary>
        /// A collection of information, used for remembering whether time was already set for a specific day.
        /// </summary>
        private Dictionary<HourEditDay, bool> editMemory = new Dictionary<HourEditDay, bool>() { { HourEditDay.Monday, false }, { HourEditDay.Tuesday, false }, { HourEditDay.Wednesday, false }, { HourEditDay.Thursday, false }, { HourEditDay.Friday, false }, { HourEditDay.Saturday, false }, { HourEditDay.Sunday, false } };

        /// <summary>
        /// The list of disabled days.
        /// </summary>
        private List<HourEditDay> disabledDays = new List<HourEditDay>();
        /// <summary>
        /// The day currently being edited by the user if <see cref="hasActiveDay"/> and <see cref="disabledDays"/> contains an item.
        /// </summary>
        private HourEditDay activeDisabledDay;
        /// <summary>
        /// Whether there is a current disabled day, or whether the user is working on a fresh widget.
        /// </summary>
        private bool hasActiveDisabledDay = false;

        /// <summary>
        /// A helper class that is used to produce all possible input values for the time picker wheels.
        /// </summary>
        private readonly TimePickerValueFactory pickerValueFactory;

        /// <summary>
        /// The task that is used to keep the <see cref="dayViewsHolder"/> square in size.
        /// </summary>
        private SquareAdjustingLayoutListener squareAdjustor;

        /// <summary>
        /// The helper class used for translating day enum values.
        /// </summary>
        private DayTranslations dayTranslations;

        /// <summary>
        /// The instance of the messenger plugin.
        /// </summary>
        private IMvxMessenger _messenger;

        #region Constructors

        public WorkingHoursEditWidgetView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public WorkingHoursEditWidgetView(Context context) : this(context, null)
        {

        }

        public WorkingHoursEditWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, 2130969420)
        {

        }

        public WorkingHoursEditWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Resolved first so that the messenger is available before any picker change can
            // publish a time-changed message.
            _messenger = DependencyUtils.Resolve<IMvxMessenger>();

            dayTranslations = new DayTranslations();

            // Must run before LoadViewElements, because ApplyInitialStyles and
            // ApplyDisabledInformationSettings read the fields filled here.
            LoadAttributes(context, attrs, defStyle);

            // Must exist before LoadViewElements, because the wheel adapters are built from its
            // value lists.
            pickerValueFactory = new TimePickerValueFactory();

            this.Orientation = Orientation.Vertical;
            LoadViewElements(context);

            // The input state is created after the views, and it must exist before
            // LoadTranslations, whose UpdateValueLabels reads weekInput.
            LoadInitalState();

            LoadTranslations();
        }

        #endregion

        #region Initial Loading

        /// <summary>
        /// Retrieves the attributes as given in the XML definition of the <see cref="context"/>.
        /// </summary>
        /// <param name="context">The Context the widget is running in, through which it can access the
        /// current theme, resources, etc.</param>
        /// <param name="attrs">The attributes of the XML tag that is inflating the widget.</param>
        /// <param name="defStyle">The default style to apply to this widget. If 0, no style will be applied
        /// (beyond what is included in the theme). This may either be an attribute resource, whose value will be retrieved
        /// from the current theme, or an explicit style resource.</param>
        private void LoadAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            // The style attributes are read before any child view exists; the views get these
            // values later, when LoadViewElements calls ApplyInitialStyles.
            var settings = context.ObtainStyledAttributes(attrs, Resource.Styleable.WorkingHoursEditWidgetView, defStyle, Resource.Style.Widget_WorkingHoursEditWidgetView);

            // Resolve Title vars
            title = settings.GetString(16);
            hideTitleOnEdit = settings.GetBoolean(9, true);

            editStyle = (HourEditStyle)settings.GetInt(15, 0);
            titleTextColor = settings.GetColor(17, (int)Color.Black);
            dayTextColor = settings.GetColor(3, (int)Color.Black);
            labelTextColor = settings.GetColor(10, (int)Color.Black);

            titleTextSize = settings.GetDimensionPixelSize(18, titleTextSize);
            dayTextSize = settings.GetDimensionPixelSize(4, dayTextSize);
            labelTextSize = settings.GetDimensionPixelSize(11, labelTextSize);
            daySpacing = settings.GetDimensionPixelSize(2, 10);
            maxLineWidth = settings.GetDimensionPixelSize(12, 0);

            showDisabledDayInformation = settings.GetBoolean(5, true);
            disabledForegroundIcon = settings.GetDrawable(7);
            disabledForegroundColor = settings.GetColor(6, (int)Color.Black);
            disabledDayInfoText = settings.GetString(8);

            ResolveBackgroundAttributes(settings);

            // The TypedArray must be recycled once reading is done, so every read, including the
            // background drawables, has to come before this call.
            settings.Recycle();
        }

        /// <summary>
        /// Reads the background configuration stated in the attributes
        /// </summary>
        /// <param name="settings">The attribute array to read from.</param>
        private void ResolveBackgroundAttributes(TypedArray settings)
        {
            // Activity Background
            dayBackgroundDefinitions.Add(DayBackgroundType.InactiveBillable, GetDrawableFromAttributeReference(settings, 1) ?? new ColorDrawable(Color.Transparent));
            // Editing Background
            dayBackgroundDefinitions.Add(DayBackgroundType.ActiveBillable, GetDrawableFromAttributeReference(settings, 0) ?? new ColorDrawable(Color.Transparent));
            // No-Activity Background
            dayBackgroundDefinitions.Add(DayBackgroundType.InactiveNonBillable, GetDrawableFromAttributeReference(settings, 14) ?? new ColorDrawable(Color.Transparent));
            // No-Editing Background
            dayBackgroundDefinitions.Add(DayBackgroundType.ActiveNonBillable, GetDrawableFromAttributeReference(settings, 13) ?? new ColorDrawable(Color.Transparent));
        }

        /// <summary>
        /// Retrieves the defined drawable or color definition from the view styled settings.
        /// <remarks>
        /// If the type of the drawable setting is a color value, it will be converted into a
        /// <seealso cref="ColorDrawable"/> otherwise the default drawable value will be returned.
        /// </remarks>
        /// </summary>
        /// <param name="settings">The attribute array to read from.</param>
        /// <param name="settingIndex">The index of the setting to retrieve.</param>
        /// <returns>Either a resolved drawable, by type or by established the color and creating a drawable from it.
        /// If none is found <c>null</c> is returned.</returns>
        private Drawable GetDrawableFromAttributeReference(TypedArray settings, int settingIndex)
        {
            // PeekValue shows the raw type of the attribute without resolving it, so one attribute
            // can be given either as a drawable resource or as a plain color.
            var value = settings.PeekValue(settingIndex);

            // Fallbackcheck
            if (value != null)
            {
                // UItest #3.1
                if (value.Type == DataType.Reference || value.Type == DataType.String)
                    return settings.GetDrawable(settingIndex);
                // UItest #3.2 and UItest #3.3
                else if (value.Type == DataType.IntColorArgb4 || value.Type == DataType.IntColorRgb8 || value.Type == DataType.IntColorRgb4 || value.Type == DataType.IntColorArgb8)
                    return new ColorDrawable(settings.GetColor(settingIndex, (int)Color.Transparent));
            }

            // A null result makes ResolveBackgroundAttributes fall back to a transparent
            // ColorDrawable. This keeps all four background keys present, which the dictionary
            // indexers elsewhere rely on.
            return null;
        }

        /// <summary>
        /// Loads the individual view elements from XML by inflation, assings value changed
        /// listeners.
        /// </summary>
        private void LoadViewElements(Context context)
        {
            // Inflate our layout XML file into this.
            LayoutInflater.From(context).Inflate(Resource.Layout.working_hours_edit_widget_view, this, true);

            // Load the title
            titleTextView = FindViewById<AppCompatTextView>(Resource.Id.working_hours_title);
            titleTextView.Text = Title;

            // Load the labels
            labelViewsHolder = new LabelLineViewHolder(this);

            // Load the days
            dayViewsHolder = new DayLineViewHolder(this, OnDayClick, DisabledDayInfoClicked);

            // Setup Disabled Menu
            disabledInfoWrapper = FindViewById<LinearLayout>(Resource.Id.working_hours_disabled_info_wrapper);
            disabledInfoTextView = FindViewById<AppCompatTextView>(Resource.Id.working_hours_disabled_info_text);
            disabledIconImageView = FindViewById<ImageView>(Resource.Id.working_hours_disabled_icon);

            // Setup Time picker
            LoadTimePickerElements();

            // The order matters: the styles and the picker visibility are applied first, then the
            // disabled-info settings, and only then is the square-layout listener attached.
            ApplyInitialStyles();
            ApplyDisabledInformationSettings();
            EnsureDaysWillRenderAsSquares();
        }

        /// <summary>
        /// Loads the time picker elements for picker wheels and accompanying buttons.
        /// </summary>
        private void LoadTimePickerElements()
        {
            // Setup picker
            timePickWrapper = FindViewById<LinearLayout>(Resource.Id.working_hours_time_pick_wrapper);
            hourWheelView = FindViewById<WheelVerticalPickerView>(Resource.Id.working_hours_hour_wheel);
            minuteWheelView = FindViewById<WheelVerticalPickerView>(Resource.Id.working_hours_minute_wheel);

            if (hourWheelView != null)
            {
                // The hour wheel keeps one adapter for its lifetime, while the minute adapter is
                // replaced whenever the hour changes, in OnHourPickerSelectionChanged.
                hourWheelView.SetAdapter(new ListWheelAdapter<TimePickerValue>(Context, pickerValueFactory.GetHourValues(), Resource.Layout.wheel_picker_item, Resource.Id.wheel_picker_item_text));
                hourWheelView.SelectionChanged += OnHourPickerSelectionChanged;
            }

            if (minuteWheelView != null)
            {
                minuteWheelView.SetAdapter(new ListWheelAdapter<TimePickerValue>(Context, pickerValueFactory.GetDefaultMinuteValues(), Resource.Layout.wheel_picker_item, Resource.Id.wheel_picker_item_text));
                minuteWheelView.SelectionChanged += OnMinutePickerSelectionChanged;
            }

            kilometerPickWrapper = FindViewById<LinearLayout>(Resource.Id.working_hours_kilometer_pick_wrapper);
            kilometerHunderdWheelView = FindViewById<WheelVerticalPickerView>(Resource.Id.working_hours_kilometer_hundred_wheel);
            kilometerTenWheelView = FindViewById<WheelVerticalPickerView>(Resource.Id.working_hours_kilometer_ten_wheel);
            kilometerOneWheelView = FindViewById<WheelVerticalPickerView>(Resource.Id.working_hours_kilometer_one_wheel);

            if (kilometerHunderdWheelView != null)
            {
                kilometerHunderdWheelView.SetAdapter(new ListWheelAdapter<KilometerPickerValue>(Context, pickerValueFactory.GetKilometerValues(), Resource.Layout.wheel_picker_item, Resource.Id.wheel_picker_item_text));
                kilometerHunderdWheelView.SelectionChanged += OnHundredKilometerPickerSelectionChanged;
            }
            if (kilometerTenWheelView != null)
            {
                kilometerTenWheelView.SetAdapter(new ListWheelAdapter<KilometerPickerValue>(Context, pickerValueFactory.GetKilometerValues(), Resource.Layout.wheel_picker_item, Resource.Id.wheel_picker_item_text));
                kilometerTenWheelView.SelectionChanged += OnTenKilometerPickerSelectionChanged;
            }
            if (kilometerOneWheelView != null)
            {
                kilometerOneWheelView.SetAdapter(new ListWheelAdapter<KilometerPickerValue>(Context, pickerValueFactory.GetKilometerValues(), Resource.Layout.wheel_picker_item, Resource.Id.wheel_picker_item_text));
                kilometerOneWheelView.SelectionChanged += OnOneKilometerPickerSelectionChanged;
            }
        }

        /// <summary>
        /// Applies all the view related styles, first applies all the values that were read via the XML
        /// definition, <see cref="LoadAttributes(Context, IAttributeSet, int)"/>, and then applies other,
        /// default styles.
        /// </summary>
        private void ApplyInitialStyles()
        {
            titleTextView.SetTextColor(TitleTextColor);
            titleTextView.SetTextSize(ComplexUnitType.Px, TitleTextSize);

            labelViewsHolder.SetTextColor(LabelTextColor);
            labelViewsHolder.SetTextSizePixels(LabelTextSize);

            dayViewsHolder.SetTextColor(DayTextColor);
            dayViewsHolder.SetTextSizePixels(DayTextSize);

            if (useKilometers)
            {
                timePickWrapper.Visibility = ViewStates.Gone;
                // The picker in use is Invisible rather than Gone, so it keeps its space before a
                // day is chosen. The unused picker is Gone and takes no space.
                kilometerPickWrapper.Visibility = ViewStates.Invisible;
            }
            else
            {
                timePickWrapper.Visibility = ViewStates.Invisible;
                kilometerPickWrapper.Visibility = ViewStates.Gone;
            }

            // Setting this to false never raises EditPickerShown. Only a change from false to true
            // does.
            EditPickerVisible = false;

            UpdateViewBackgroundsForStyle(EditStyle);
        }

        /// <summary>
        /// Applies all the disabled day information styling for the additional information widget under
        /// the <see cref="dayViewsHolder"/>.
        /// </summary>
        private void ApplyDisabledInformationSettings()
        {
            // This only hides the wrapper here. PresentActiveDay and SetActiveDisabledDay still
            // change its visibility later, whatever this setting says.
            if (!ShowDisabledDayInformation)
            {
                disabledInfoWrapper.Visibility = ViewStates.Gone;
            }

            // If no icon is configured, the icon from the layout stays, but it is still tinted
            // with the foreground color below.
            if (DisabledDayInfoDrawable != null)
            {
                disabledIconImageView.SetImageDrawable(DisabledDayInfoDrawable);
            }

            disabledIconImageView.SetColorFilter(DisabledInfoForegroundColor);
            disabledInfoTextView.SetTextColor(DisabledInfoForegroundColor);
            disabledInfoTextView.Text = DisabledInfoText;
        }

        /// <summary>
        /// Ensures the <see cref="dayViewsHolder"/> will be rendered as squares.
        /// </summary>
        private void EnsureDaysWillRenderAsSquares()
        {
            if (dayViewsHolder == null || dayViewsHolder.LineLayout == null)
                return;

            // The listener is created only once and then reused, so that
            // EnsureSquareAdjustorRemoved can detach the same instance on dispose.
            if (squareAdjustor == null)
            {
                squareAdjustor = new SquareAdjustingLayoutListener(dayViewsHolder.LineLayout);
            }

            if (dayViewsHolder.LineLayout.ViewTreeObserver != null)
            {
                dayViewsHolder.LineLayout.ViewTreeObserver.AddOnGlobalLayoutListener(squareAdjustor);
            }
        }

        /// <summary>
        /// Changes the <see cref="dayViewsHolder"/> and <see cref="labelViewsHolder"/> to a fixed width
        /// in Pixels.
        /// <para>
        /// Will ensure that the <see cref="dayViewsHolder"/> and <see cref="labelViewsHolder"/> will render in squares.
        /// </para>
        /// </summary>
        private void ApplyMaxLineWidth(int widthPixels)
        {
            dayViewsHolder.LineLayout.MaxWidth = widthPixels;
            labelViewsHolder.LineLayout.MaxWidth = widthPixels;

            // Changing the maximum width changes the cell sizes, so the square adjustor is
            // attached again before the new layout pass.
            EnsureDaysWillRenderAsSquares();

            RequestLayout();
        }

        /// <summary>
        /// Loads the initial input state.
        /// </summary>
        private void LoadInitalState()
        {
            weekInput = new WeekInputState();
        }

        #endregion

        #region Style API

        /// <summary>
        /// Sets the maximum width for the entire edit widget. <c>Required for fixed-size squares</c>
        /// </summary>
        /// <param name="widthPixels">The width of the entire widget in Pixels.</param>
        public void SetMaxLineWidth(int widthPixels)
        {
            maxLineWidth = widthPixels;
            ApplyMaxLineWidth(widthPixels);
        }

        public void HidesTitleWhenDaySelected(bool hideWhenSelected)
        {
            hideTitleOnEdit = hideWhenSelected;

            // This only hides the title. Passing false does not show a title that is already
            // hidden; it becomes visible again in EnsureNoDayActive.
            if (hideWhenSelected && HasActiveDay)
                titleTextView.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Whether the widget uses kilometers instead of import time tracking.
        /// </summary>
        public bool UseKilometers
        {
            get { return useKilometers; }
            set
            {
                // Only the flag changes here; the picker visibility is not updated. The new value
                // takes effect on the next ShowPicker, EnsureNoDayActive or SetActiveDisabledDay.
                useKilometers = value;
            }
        }

        /// <summary>
        /// The title of the time picker.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                titleTextView.Text = value;
            }
        }

        /// <summary>
        /// The color of the <see cref="Title"/>.
        /// </summary>
        public Color TitleTextColor
        {
            get { return titleTextColor; }
            set
            {
                titleTextColor = value;
                titleTextView.SetTextColor(value);
            }
        }

        /// <summary>
        /// The text size in pixels of <see cref="Title"/>.
        /// </summary>
        public int TitleTextSize
        {
            get { return titleTextSize; }
            set
            {
                titleTextSize = value;
                titleTextView.SetTextSize(ComplexUnitType.Px, value);
            }
        }

        /// <summary>
        /// The color of the days displayed in the <see cref="dayViewsHolder"/>.
        /// </summary>
        public Color DayTextColor
        {
            get { return dayTextColor; }
            set
            {
                dayTextColor = value;
                dayViewsHolder.SetTextColor(value);
            }
        }
        /// <summary>
        /// The text size in pixels of the days shown in <see cref="dayViewsHolder"/>.
        /// </summary>
        public int DayTextSize
        {
            get { return dayTextSize; }
            set
            {
                dayTextSize = value;
                dayViewsHolder.SetTextSizePixels(value);
            }
        }

        /// <summary>
        /// The color of the labels displayed in the <see cref="labelViewsHolder"/>.
        /// </summary>
        public Color LabelTextColor
        {
            get { return labelTextColor; }
            set
            {
                labelTextColor = value;
                labelViewsHolder.SetTextColor(value);
            }
        }
        /// <summary>
        /// The text size in pixels of the days shown in <see cref="labelViewsHolder"/>.
        /// </summary>
        public int LabelTextSize
        {
            get { return labelTextSize; }
            set
            {
                labelTextSize = value;
                labelViewsHolder.SetTextSizePixels(value);
            }
        }

        /// <summary>
        /// The spacing between the days of the week.
        /// </summary>
        public int DaySpacing
        {
            get { return daySpacing; }
        }

        /// <summary>
        /// The max width for the lines containing the days.
        /// </summary>
        public int MaxLineWidth
        {
            get { return maxLineWidth; }
        }

        /// <summary>
        /// The current edit style, which defines the type of widget.
        /// </summary>
        public HourEditStyle EditStyle
        {
            get { return editStyle; }
        }

        /// <summary>
        /// Whether the title is hidden during the edit process.
        /// </summary>
        public bool HidesTitleOnEdit
        {
            get { return hideTitleOnEdit; }
        }

        /// <summary>
        /// Whether the information view for a disabled day is shown.
        /// </summary>
        public bool ShowDisabledDayInformation
        {
            get { return showDisabledDayInformation; }
        }

        /// <summary>
        /// The text displayed in the information view for a disabled day.
        /// </summary>
        public string DisabledInfoText
        {
            get { return disabledDayInfoText; }
            set
            {
                disabledDayInfoText = value;
                disabledInfoTextView.Text = value;
            }
        }

        /// <summary>
        /// The foreground color (icon and text) of the information view for a disabled day.
        /// </summary>
        public Color DisabledInfoForegroundColor
        {
            get { return disabledForegroundColor; }
            set
            {
                disabledForegroundColor = value;
                disabledInfoTextView.SetTextColor(value);
                disabledIconImageView.SetColorFilter(value);
            }
        }

        /// <summary>
        /// The icon of the information view for a disabled day.
        /// </summary>
        public Drawable DisabledDayInfoDrawable
        {
            get { return disabledForegroundIcon; }
            set
            {
                // A null value is ignored, so the current icon stays and there is no way to clear
                // it through this setter.
                if (value != null)
                {
                    disabledForegroundIcon = value;
                    disabledIconImageView.SetImageDrawable(value);
                    disabledIconImageView.SetColorFilter(DisabledInfoForegroundColor);
                }
            }
        }

        /// <summary>
        /// Sets the editing style for the current widget.
        /// </summary>
        /// <param name="style">The edit style to change to.</param>
        public void SetEditStyle(HourEditStyle style)
        {
            editStyle = style;
            // All days are reset to the inactive background of the new style first, and then the
            // active day, if any, is highlighted again with the active background of that style.
            UpdateViewBackgroundsForStyle(style);

            if (HasActiveDay)
            {
                HighlightActivatedDay(activeDay);
            }
        }

        /// <summary>
        /// Gets the defined background of a day state.
        /// </summary>
        /// <param name="dayType">The type of the day state to get the background for.</param>
        /// <returns>A drawable that represents the day state. If the state was not set, a <c>null</c> is returned.</returns>
        public Drawable GetDayBackground(DayBackgroundType dayType)
        {
            if (dayBackgroundDefinitions.ContainsKey(dayType))
                return dayBackgroundDefinitions[dayType];
            return null;
        }

        /// <summary>
        /// Set the background of a day state with a color.
        /// <para>
        /// <c>Beware!</c> You should only invoke this before calling <seealso cref="SetEditStyle(HourEditStyle)"/>.
        /// </para>
        /// </summary>
        /// <param name="dayType">The day state type, for which to change the color.</param>
        /// <param name="color">The color representing the day state.</param>
        public void SetDayBackgroundColor(DayBackgroundType dayType, Color color)
        {
            SetDayBackground(dayType, new ColorDrawable(color));
        }
        /// <summary>
        /// Set the background of a day state with a drawable.
        /// <para>
        /// <c>Beware!</c> You should only invoke this before calling <seealso cref="SetEditStyle(HourEditStyle)"/>.
        /// </para>
        /// </summary>
        /// <param name="dayType">The day state type, for which to change the drawable.</param>
        /// <param name="drawable">The drawable representing the day state.</param>
        public void SetDayBackground(DayBackgroundType dayType, Drawable drawable)
        {
            // This replaces the stored drawable, so UpdateViewBackgroundsForStyle and
            // GetActiveBackground pick it up on the next call.
            if (dayBackgroundDefinitions.ContainsKey(dayType))
                dayBackgroundDefinitions[dayType] = drawable;
            else
                dayBackgroundDefinitions.Add(dayType, drawable);

            // A background that belongs to the current style is applied to all days at once,
            // whether it is the active or the inactive type. A type of the other style is only
            // stored for now.
            switch (dayType)
            {
                case DayBackgroundType.InactiveBillable:
                case DayBackgroundType.ActiveBillable:
                    if (editStyle == HourEditStyle.Billabe)
                        dayViewsHolder.SetBackgrounds(drawable);
                    break;

                case DayBackgroundType.InactiveNonBillable:
                case DayBackgroundType.ActiveNonBillable:
                    if (editStyle == HourEditStyle.NonBillable)
                        dayViewsHolder.SetBackgrounds(drawable);
                    break;
            }

        }

        /// <summary>
        /// Applies the defined background based on the provided <see cref="HourEditStyle"/>.
        /// </summary>
        /// <param name="style">The edit style which defined the background to use.</param>
        private void UpdateViewBackgroundsForStyle(HourEditStyle style)
        {
            // This resets every day to the inactive background. Callers that have an active day
            // must call HighlightActivatedDay afterwards to show it again.
            dayViewsHolder.SetBackgrounds(style == HourEditStyle.Billabe
                ? dayBackgroundDefinitions[DayBackgroundType.InactiveBillable]
                : dayBackgroundDefinitions[DayBackgroundType.InactiveNonBillable]);
        }

        /// <summary>
        /// Whether the widget currently has a day is edit.
        /// </summary>
        public bool HasActiveDay
        {
            get { return hasActiveDay; }
        }

        /// <summary>
        /// Retrieves the day which is currently being edited.
        /// </summary>
        /// <returns>The current day which is being edited.</returns>
        public HourEditDay GetActiveDay()
        {
            return activeDay;
        }

        #endregion

        #region Day Management

        /// <summary>
        /// The <see cref="OnClickListener"/> which is called on a day being clicked.
        /// </summary>
        /// <param name="day">The day that was clicked.</param>
        private void OnDayClick(HourEditDay day)
        {
            var valueHolder = GetDayValue(day);
            bool clearValue = true;
            // A day counts as set when it has nonzero kilometers in kilometer mode, or nonzero
            // hours or minutes otherwise. A day with zero values keeps clearValue true, so the
            // current wheel values are written into it.
            bool hasValueSet = useKilometers ? valueHolder.Kilometers != 0 : (valueHolder.Hours != 0 || valueHolder.Minutes != 0);

            if (valueHolder == null || hasValueSet)
            {
                // The day has a value, so it is kept and the wheels are moved to show it instead
                // of overwriting it.
                clearValue = false;

                if (useKilometers)
                    ApplyKilometer(day, valueHolder.Kilometers);
                else
                    ApplyTime(day, valueHolder.Hours, valueHolder.Minutes);

                // While the wheels are moved in code, their SelectionChanged handlers still update
                // currentHour, currentMinute and currentKilometer, but they do not write into
                // activeDay. This matters because activeDay may still be the previous day at this
                // point.
                doUpdateOnPickerChange = false;

                if (useKilometers)
                {
                    SetKilometerWheelViews(valueHolder.Kilometers);
                }
                else
                {
                    hourWheelView.SetCurrentItem(valueHolder.Hours);
                    minuteWheelView.SetCurrentItem(pickerValueFactory.GetMinuteIndexForValue(valueHolder.Minutes));
                }

                doUpdateOnPickerChange = true;
            }

            // This is called after the wheels are set, so with clearValue false, PresentActiveDay
            // does not apply the picker values again.
            SetActiveDay(day, clearValue);
        }

        /// <summary>
        /// Sets the display values of the kilometer wheel views.
        /// </summary>
        /// <param name="kilometers">The kilometers that should be set as the display values.</param>
        private void SetKilometerWheelViews(int kilometers)
        {
            // Zero is handled separately, because the digit loop below adds nothing for 0 and
            // buffer[0] would not exist.
            if (kilometers == 0)
            {
                kilometerHunderdWheelView.SetCurrentItem(0);
                kilometerTenWheelView.SetCurrentItem(0);
                kilometerOneWheelView.SetCurrentItem(0);
            }
            else
            {
                // The digits are split from the lowest one up. For example, 257 gives a buffer of
                // [7, 5, 2]: ones = 7, tens = 5, hundreds = 2. Only the lowest three digits reach
                // the wheels.
                var val = kilometers;
                List<int> buffer = new List<int>();
                for (; val != 0; val /= 10)
                {
                    buffer.Add(val % 10);
                }

                kilometerOneWheelView.SetCurrentItem(buffer[0]);
                kilometerTenWheelView.SetCurrentItem(buffer.Count > 1 ? buffer[1] : 0);
                kilometerHunderdWheelView.SetCurrentItem(buffer.Count > 2 ? buffer[2] : 0);
            }
        }

        /// <summary>
        /// Sets the day that is currently being edited.
        /// </summary>
        /// <param name="day">The day to mark as currently being edited.</param>
        /// <param name="updateValue">Whether the value fields should be cleared or not;
        /// If <c>true</c>, than the value of the selected day is cleared and the picker
        /// will be initialized with the first value of the wheels.</param>
        public void SetActiveDay(HourEditDay day, bool updateValue = true)
        {
            // The highlight of the previous disabled day must be removed before activeDisabledDay
            // is overwritten below, because after that the day would be lost.
            bool wasActiveDisabledDay = hasActiveDisabledDay;
            if (wasActiveDisabledDay)
                dayViewsHolder.SetDisabledDayActive(activeDisabledDay, false);

            // This is read before hasActiveDay is set to true. It is true only when no day was
            // active before this call.
            bool isInitialSelection = !hasActiveDay;
            activeDisabledDay = HourEditDay.Monday;
            hasActiveDisabledDay = false;
            activeDay = day;
            hasActiveDay = true;

            // A day counts as edited as soon as it is selected, even if no value is ever entered.
            MemorizeDayEdit(day);
            PresentActiveDay(day, isInitialSelection, updateValue);
        }

        /// <summary>
        /// Memorizes that there has been an initial edit of the provided day (even if no time was set).
        /// </summary>
        /// <param name="day">The day to memorize.</param>
        private void MemorizeDayEdit(HourEditDay day)
        {
            editMemory[day] = true;
        }

        /// <summary>
        /// Highlights the provided day and ensures view changes are correctly made, like hiding the title and showing
        /// the time picker.
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> to present.</param>
        /// <param name="isInitialSelection">Whether this is the initial selection of a day.</param>
        /// <param name="updateValue">Whether the value fields should be cleared or not;
        /// If <c>true</c>, than the value of the selected day is cleared and the picker
        /// will be initialized with the first value of the wheels.</param>
        private void PresentActiveDay(HourEditDay day, bool isInitialSelection, bool updateValue = true)
        {
            if (HidesTitleOnEdit)
                titleTextView.Visibility = ViewStates.Invisible;

            // Any disabled-day hint is hidden as soon as a normal day is selected.
            disabledInfoWrapper.Visibility = ViewStates.Invisible;

            ShowPicker();
            // All days are reset to inactive first, so the day that was active before loses its
            // highlight before the new day is highlighted.
            UpdateViewBackgroundsForStyle(EditStyle);
            HighlightActivatedDay(day);

            // The wheels are loaded from the stored value only on the first selection, when a
            // value update is requested and picker updates are not suppressed, as they are during
            // a restore.
            if ((updateValue && isInitialSelection) && doUpdateOnPickerChange)
            {
                var valueHolder = GetDayValue(day);

                if (useKilometers)
                {
                    var kilometers = valueHolder.Kilometers;
                    if (valueHolder != null)
                    {
                        SetKilometerWheelViews(kilometers);
                    }
                }
                else
                {
                    var hours = valueHolder.Hours;
                    var minutes = valueHolder.Minutes;
                    if (valueHolder != null)
                    {
                        hourWheelView.SetCurrentItem(hours);
                        minuteWheelView.SetCurrentItem(pickerValueFactory.GetMinuteIndexForValue(minutes));
                    }
                }
            }

            // The current picker values overwrite the day's value. OnDayClick passes false for
            // days that already have a value, so a stored value is not replaced.
            if (updateValue)
            {
                if (useKilometers)
                    ApplySelectedKilometer();
                else
                    ApplySelectedTime();
            }
        }

        /// <summary>
        /// Displays the correct picker input field (either <see cref="timePickWrapper"/> or 
        /// <see cref="kilometerPickWrapper"/> based on the <see cref="useKilometers"/> option.
        /// </summary>
        private void ShowPicker()
        {
            if (useKilometers)
                kilometerPickWrapper.Visibility = ViewStates.Visible;
            else
                timePickWrapper.Visibility = ViewStates.Visible;
            // EditPickerShown is raised here only for the first change to visible; showing the
            // picker again while it is already visible raises nothing.
            EditPickerVisible = true;
        }

        /// <summary>
        /// Retrieves the <see cref="DayValue"/> for the provided <see cref="HourEditDay"/>.
        /// </summary>
        /// <param name="day">The day for which the value should be retrieved.</param>
        /// <returns>The set <see cref="DayValue"/> for the specific <see cref="HourEditDay"/>.</returns>
        public DayValue GetDayValue(HourEditDay day)
        {
            switch (day)
            {
                case HourEditDay.Monday:
                    return weekInput.Monday;
                case HourEditDay.Tuesday:
                    return weekInput.Tuesday;
                case HourEditDay.Wednesday:
                    return weekInput.Wednesday;
                case HourEditDay.Thursday:
                    return weekInput.Thursday;
                case HourEditDay.Friday:
                    return weekInput.Friday;
                case HourEditDay.Saturday:
                    return weekInput.Saturday;
                case HourEditDay.Sunday:
                    return weekInput.Sunday;
            }
            // This is reached only for a value outside the seven defined days.
            return null;
        }

        /// <summary>
        /// Sets the activated day background (as defined by the provided attribute reference
        /// <c>*_activeDayBackground</c>).
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> to highlight.</param>
        private void HighlightActivatedDay(HourEditDay day)
        {
            dayViewsHolder.SetBackground(day, GetActiveBackground());
            // This is also raised when SetEditStyle highlights the same day again, so listeners
            // can receive the event without the day having changed.
            RaiseActiveDayChanged(true, day);
        }

        /// <summary>
        /// Retrieves the resolved active-day background defintion based on the used <see cref="EditStyle"/>.
        /// </summary>
        /// <returns>The drawable that is to represent the active day background.</returns>
        private Drawable GetActiveBackground()
        {
            switch (EditStyle)
            {
                case HourEditStyle.Billabe:
                    return dayBackgroundDefinitions[DayBackgroundType.ActiveBillable];
                case HourEditStyle.NonBillable:
                    return dayBackgroundDefinitions[DayBackgroundType.ActiveNonBillable];
            }
            // This is reached only for an edit style other than the two handled above.
            return new ColorDrawable(Color.Transparent);
        }

        /// <summary>
        /// Called whenever the administartive icon of a disabled day is clicked. This will
        /// highlight the information view.
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> that was clicked.</param>
        private void DisabledDayInfoClicked(HourEditDay day)
        {
            // Selecting a disabled day's info clears the normal active day, so picker changes no
            // longer write into any day.
            activeDay = HourEditDay.Monday;
            hasActiveDay = false;
            hasActiveDisabledDay = true;
            activeDisabledDay = day;

            SetActiveDisabledDay(day);
        }

        /// <summary>
        /// Sets the active <see cref="HourEditDay"/> that is disabled. This ensures that the information
        /// view is displayed.
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> to mark as the disabled day.</param>
        private void SetActiveDisabledDay(HourEditDay day)
        {
            UpdateViewBackgroundsForStyle(EditStyle);

            // All disabled-day highlights are cleared first, so that at most one disabled day is
            // shown as active.
            foreach (var enumDay in (HourEditDay[])Enum.GetValues(typeof(HourEditDay)))
            {
                dayViewsHolder.SetDisabledDayActive(enumDay, false);
            }

            dayViewsHolder.SetDisabledDayActive(day, true);

            // The picker in use becomes Invisible, so its space is kept while the info hint is
            // shown.
            if (useKilometers)
            {
                timePickWrapper.Visibility = ViewStates.Gone;
                kilometerPickWrapper.Visibility = ViewStates.Invisible;
            }
            else
            {
                timePickWrapper.Visibility = ViewStates.Invisible;
                kilometerPickWrapper.Visibility = ViewStates.Gone;
            }

            EditPickerVisible = false;

            disabledInfoWrapper.Visibility = ViewStates.Visible;
        }

        #endregion

        #region Day Picking

        /// <summary>
        /// Event occurs when the edit time picker is shown (e.g after initial day selection).
        /// </summary>
        public event EventHandler EditPickerShown;

        /// <summary>
        /// Whether the edit picker (time picker input field) is visible.
        /// </summary>
        public bool EditPickerVisible
        {
            get { return mEditPickerVisible; }
            private set
            {
                // The old value is kept so that the event is raised only on a change from hidden
                // to visible, not on every assignment of true.
                var oldVal = mEditPickerVisible;
                mEditPickerVisible = value;
                if (value && !oldVal)
                    RaiseEditPickerShown();
            }
        }
        private bool mEditPickerVisible = false;

        /// <summary>
        /// Called whenever the selected-value of the hours-picker wheel is changed.
        /// </summary>
        /// <param name="sender">Who triggered the event.</param>
        /// <param name="args">The arguments given by the sender.</param>
        private void OnHourPickerSelectionChanged(object sender, WheelSelectionEventArgs args)
        {
            var hour = pickerValueFactory.GetHourValueAt(args.NewValue);
            // Each hour has its own set of minute values, so the minute adapter is rebuilt for the
            // chosen hour. When only one minute value is left, it is selected directly.
            minuteWheelView.SetAdapter(new ListWheelAdapter<TimePickerValue>(Context, pickerValueFactory.GetMinuteValuesForSelectedHour(hour), Resource.Layout.wheel_picker_item, Resource.Id.wheel_picker_item_text));
            if (minuteWheelView.Adapter.ItemCount == 1)
            {
                minuteWheelView.SetCurrentItem(0, true);
            }
            // This is updated even when doUpdateOnPickerChange is false, so that a later
            // ApplySelectedTime or state save uses what the wheel shows.
            currentHour = pickerValueFactory.GetHourValueAt(args.NewValue);
            if (doUpdateOnPickerChange)
            {
                ApplySelectedTime();
            }
        }

        /// <summary>
        /// Called whenever the selected-value of the minute-picker wheel is changed.
        /// </summary>
        /// <param name="sender">Who triggered the event.</param>
        /// <param name="args">The arguments given by the sender.</param>
        private void OnMinutePickerSelectionChanged(object sender, WheelSelectionEventArgs args)
        {
            currentMinute = pickerValueFactory.GetMinuteValueAt(args.NewValue);
            if (doUpdateOnPickerChange)
            {
                ApplySelectedTime();
            }
        }

        /// <summary>
        /// Called whenever the selected-value of the hundredth-kilometer wheel is changed.
        /// </summary>
        /// <param name="sender">Who triggered the event.</param>
        /// <param name="args">The arguments given by the sender.</param>
        private void OnHundredKilometerPickerSelectionChanged(object sender, WheelSelectionEventArgs args)
        {
            // The index in currentKilometer matches the place value: 0 = hundreds, 1 = tens, 2 =
            // ones. CurrentKilometerToInt depends on this order.
            currentKilometer[0] = pickerValueFactory.GetKilometerValueAt(args.NewValue);
            if (doUpdateOnPickerChange)
            {
                ApplySelectedKilometer();
            }
        }

        /// <summary>
        /// Called whenever the selected-value of the tenth-kilometer wheel is changed.
        /// </summary>
        /// <param name="sender">Who triggered the event.</param>
        /// <param name="args">The arguments given by the sender.</param>
        private void OnTenKilometerPickerSelectionChanged(object sender, WheelSelectionEventArgs args)
        {
            currentKilometer[1] = pickerValueFactory.GetKilometerValueAt(args.NewValue);
            if (doUpdateOnPickerChange)
            {
                ApplySelectedKilometer();
            }
        }

        /// <summary>
        /// Called whenever the selected-value of the unit-kilometer wheel is changed.
        /// </summary>
        /// <param name="sender">Who triggered the event.</param>
        /// <param name="args">The arguments given by the sender.</param>
        private void OnOneKilometerPickerSelectionChanged(object sender, WheelSelectionEventArgs args)
        {
            currentKilometer[2] = pickerValueFactory.GetKilometerValueAt(args.NewValue);
            if (doUpdateOnPickerChange)
            {
                ApplySelectedKilometer();
            }
        }

        /// <summary>
        /// Calculates the currrent selected kilometer as an <c>int</c> from the selected hundreds, tens
        /// and ones kilometer values.
        /// </summary>
        /// <returns>The current number of kilomteres selected with the picker as a Hundreth, Tenth, One <c>int</c>.</returns>
        private int CurrentKilometerToInt()
        {
            var retVal = 0;

            // For example, [2, 5, 7] gives 2*100 + 5*10 + 7 = 257. This is the inverse of the
            // digit split in SetKilometerWheelViews.
            retVal += currentKilometer[0] * 100;
            retVal += currentKilometer[1] * 10;
            retVal += currentKilometer[2];

            return retVal;
        }

        /// <summary>
        /// Applies the current selected kilometer value to the <see cref="activeDay"/>.
        /// </summary>
        private void ApplySelectedKilometer()
        {
            // Without an active day, for example while a disabled day's info is shown, a wheel
            // change is not stored anywhere.
            if (HasActiveDay)
            {
                ApplyKilometer(activeDay, CurrentKilometerToInt());
            }
        }

        /// <summary>
        /// Applies the provided kilometer value to the provided day.
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> to set the kilometers for.</param>
        /// <param name="kilometer">The kilometers to set.</param>
        private void ApplyKilometer(HourEditDay day, int kilometer)
        {
            UpdateWeekInput(day, kilometer);
            UpdateValueLabels();
            // No InputChanged event is raised during a restore, so restoring the view state is not
            // reported as a user edit.
            if (!isRestoringInstanceState)
                InputChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Applies the current time-picker values to the <see cref="activeDay"/>.
        /// </summary>
        private void ApplySelectedTime()
        {
            if (HasActiveDay)
            {
                ApplyTime(activeDay, currentHour, currentMinute);

                //sends the message to update the total hours if a value is changed
                if (currentHour != 0 || currentMinute != 0)
                {
                    _messenger?.Publish(new TimeHasChangedMessage(this));
                }
            }
        }

        /// <summary>
        /// Applies the current time-picker values to the provided day.
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> to set the time for.</param>
        /// <param name="hour">The hour to set.</param>
        /// <param name="minute">The minute to set.</param>
        private void ApplyTime(HourEditDay day, int hour, int minute)
        {
            UpdateWeekInput(day, hour, minute);
            UpdateValueLabels();
            if (!isRestoringInstanceState)
                InputChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Disabled Days
        /// <summary>
        /// Marks a day as disabled.
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> to disable.</param>
        public void DisableDay(HourEditDay day)
        {
            if (!disabledDays.Contains(day))
            {
                disabledDays.Add(day);
            }
            // Disabling a day also clears its stored hours, minutes and kilometers. EnableDay does
            // not bring them back.
            UnsetValue(day);
            dayViewsHolder.SetDayEnabled(day, false);

            if ((hasActiveDay && activeDay == day) || (hasActiveDisabledDay && activeDisabledDay == day))
            {
                // During a restore the active state is not reset here. RestoreParcelableState sets
                // it after all disabled days are applied.
                if (!isRestoringInstanceState)
                    EnsureNoDayActive();
            }

            UpdateValueLabels();
        }

        /// <summary>
        /// Unsets the value for a disabled day.
        /// </summary>
        /// <param name="day">The day to unset.</param>
        private void UnsetValue(HourEditDay day)
        {
            switch (day)
            {
                case HourEditDay.Monday:
                    weekInput.Monday.Hours = 0;
                    weekInput.Monday.Minutes = 0;
                    weekInput.Monday.Kilometers = 0;
                    break;

                case HourEditDay.Tuesday:
                    weekInput.Tuesday.Hours = 0;
                    weekInput.Tuesday.Minutes = 0;
                    weekInput.Tuesday.Kilometers = 0;
                    break;

                case HourEditDay.Wednesday:
                    weekInput.Wednesday.Hours = 0;
                    weekInput.Wednesday.Minutes = 0;
                    weekInput.Wednesday.Kilometers = 0;
                    break;

                case HourEditDay.Thursday:
                    weekInput.Thursday.Hours = 0;
                    weekInput.Thursday.Minutes = 0;
                    weekInput.Thursday.Kilometers = 0;
                    break;

                case HourEditDay.Friday:
                    weekInput.Friday.Hours = 0;
                    weekInput.Friday.Minutes = 0;
                    weekInput.Friday.Kilometers = 0;
                    break;

                case HourEditDay.Saturday:
                    weekInput.Saturday.Hours = 0;
                    weekInput.Saturday.Minutes = 0;
                    weekInput.Saturday.Kilometers = 0;
                    break;

                case HourEditDay.Sunday:
                    weekInput.Sunday.Hours = 0;
                    weekInput.Sunday.Minutes = 0;
                    weekInput.Sunday.Kilometers = 0;
                    break;
            }
        }

        /// <summary>
        /// Marks a day as enabled.
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> to enable.</param>
        public void EnableDay(HourEditDay day)
        {
            if (disabledDays.Contains(day))
            {
                disabledDays.Remove(day);
            }
            dayViewsHolder.SetDayEnabled(day, true);

            if (hasActiveDisabledDay && activeDisabledDay == day)
            {
                // Only the hint is hidden. The day is not selected and activeDisabledDay is not
                // cleared.
                if (!isRestoringInstanceState)
                    disabledInfoWrapper.Visibility = ViewStates.Gone;
            }

            UpdateValueLabels();
        }
        #endregion

        #region Input Value Management

        /// <summary>
        /// Resets all edit variables and resets the view to inital non-edit state.
        /// </summary>
        private void EnsureNoDayActive()
        {
            // The order matters: backgrounds are reset first, then the flags, then the title, the
            // hints and the pickers go back to their state before any day was chosen.
            UpdateViewBackgroundsForStyle(EditStyle);
            activeDay = HourEditDay.Monday;
            activeDisabledDay = HourEditDay.Monday;
            hasActiveDay = false;
            hasActiveDisabledDay = false;

            if (HidesTitleOnEdit)
                titleTextView.Visibility = ViewStates.Visible;

            dayViewsHolder.SetDisabledDayActive(HourEditDay.Monday, false);
            dayViewsHolder.SetDisabledDayActive(HourEditDay.Tuesday, false);
            dayViewsHolder.SetDisabledDayActive(HourEditDay.Wednesday, false);
            dayViewsHolder.SetDisabledDayActive(HourEditDay.Thursday, false);
            dayViewsHolder.SetDisabledDayActive(HourEditDay.Friday, false);
            dayViewsHolder.SetDisabledDayActive(HourEditDay.Saturday, false);
            dayViewsHolder.SetDisabledDayActive(HourEditDay.Sunday, false);

            disabledInfoWrapper.Visibility = ViewStates.Gone;

            // As in ApplyInitialStyles, the picker in use stays Invisible to keep its space.
            if (useKilometers)
            {
                kilometerPickWrapper.Visibility = ViewStates.Invisible;
                timePickWrapper.Visibility = ViewStates.Gone;
            }
            else
            {
                kilometerPickWrapper.Visibility = ViewStates.Gone;
                timePickWrapper.Visibility = ViewStates.Invisible;
            }

            EditPickerVisible = false;
        }

        /// <summary>
        /// Updates the value holder for the provided day with the new given time values.
        /// </summary>
        /// <param name="day">The day for which the value should be persisted.</param>
        /// <param name="hours">The number of hours to persist.</param>
        /// <param name="minutes">The number of minutes to persist.</param>
        private void UpdateWeekInput(HourEditDay day, int hours, int minutes)
        {
            var dayHolder = GetDayValueHolderForDayEdit(day);

            dayHolder.Hours = hours;
            dayHolder.Minutes = minutes;
        }

        /// <summary>
        /// Updates the value holder for the provided day with the new given kilometer values.
        /// </summary>
        /// <param name="day">The day for which the value should be persisted.</param>
        /// <param name="kilometers">The number of kilometers to persist.</param>
        private void UpdateWeekInput(HourEditDay day, int kilometers)
        {
            var dayHolder = GetDayValueHolderForDayEdit(day);

            dayHolder.Kilometers = kilometers;
        }

        /// <summary>
        /// Retrieves the <see cref="DayValue"/> based on the provided <see cref="HourEditDay"/>.
        /// </summary>
        /// <param name="day">The <see cref="HourEditDay"/> for which the persistance holder should
        /// be retrieved.</param>
        /// <returns>The <see cref="DayValue"/> for the provided <see cref="HourEditDay"/>.</returns>
        private DayValue GetDayValueHolderForDayEdit(HourEditDay day)
        {
            switch (day)
            {
                case HourEditDay.Monday:
                    return weekInput.Monday;
                case HourEditDay.Tuesday:
                    return weekInput.Tuesday;
                case HourEditDay.Wednesday:
                    return weekInput.Wednesday;
                case HourEditDay.Thursday:
                    return weekInput.Thursday;
                case HourEditDay.Friday:
                    return weekInput.Friday;
                case HourEditDay.Saturday:
                    return weekInput.Saturday;
                case HourEditDay.Sunday:
                    return weekInput.Sunday;
            }
            return null;
        }

        /// <summary>
        /// The current value input by the user.
        /// </summary>
        /// <returns>The <c>WeekInputState</c> which holds all the information about the user input.</returns>
        public WeekInputState GetCurrentInput()
        {
            // Callers always get a new object in which disabled days are reported as zero, never
            // the internal weekInput itself.
            return GetSaveableInput();
        }

        /// <summary>
        /// Retrieves an instance of the <c>WeekInputState</c> which holds the user input that
        /// is to be persisted.
        /// </summary>
        /// <returns>The <c>WeekInputState</c> which holds its data in a persistable manner (e.g all 0 values).</returns>
        private WeekInputState GetSaveableInput()
        {
            var saveInput = new WeekInputState();

            // Monday
            saveInput.Monday.Hours = disabledDays.Contains(HourEditDay.Monday) ? 0 : weekInput.Monday.Hours;
            // A disabled day is always saved as zero, whatever weekInput holds for it.
            saveInput.Monday.Minutes = disabledDays.Contains(HourEditDay.Monday) ? 0 : weekInput.Monday.Minutes;
            saveInput.Monday.Kilometers = disabledDays.Contains(HourEditDay.Monday) ? 0 : weekInput.Monday.Kilometers;
            // Tuesday
            saveInput.Tuesday.Hours = disabledDays.Contains(HourEditDay.Tuesday) ? 0 : weekInput.Tuesday.Hours;
            saveInput.Tuesday.Minutes = disabledDays.Contains(HourEditDay.Tuesday) ? 0 : weekInput.Tuesday.Minutes;
            saveInput.Tuesday.Kilometers = disabledDays.Contains(HourEditDay.Tuesday) ? 0 : weekInput.Tuesday.Kilometers;
            // Wednesday
            saveInput.Wednesday.Hours = disabledDays.Contains(HourEditDay.Wednesday) ? 0 : weekInput.Wednesday.Hours;
            saveInput.Wednesday.Minutes = disabledDays.Contains(HourEditDay.Wednesday) ? 0 : weekInput.Wednesday.Minutes;
            saveInput.Wednesday.Kilometers = disabledDays.Contains(HourEditDay.Wednesday) ? 0 : weekInput.Wednesday.Kilometers;
            // Thursday
            saveInput.Thursday.Hours = disabledDays.Contains(HourEditDay.Thursday) ? 0 : weekInput.Thursday.Hours;
            saveInput.Thursday.Minutes = disabledDays.Contains(HourEditDay.Thursday) ? 0 : weekInput.Thursday.Minutes;
            saveInput.Thursday.Kilometers = disabledDays.Contains(HourEditDay.Thursday) ? 0 : weekInput.Thursday.Kilometers;
            // Friday
            saveInput.Friday.Hours = disabledDays.Contains(HourEditDay.Friday) ? 0 : weekInput.Friday.Hours;
            saveInput.Friday.Minutes = disabledDays.Contains(HourEditDay.Friday) ? 0 : weekInput.Friday.Minutes;
            saveInput.Friday.Kilometers = disabledDays.Contains(HourEditDay.Friday) ? 0 : weekInput.Friday.Kilometers;
            // Saturday
            saveInput.Saturday.Hours = disabledDays.Contains(HourEditDay.Saturday) ? 0 : weekInput.Saturday.Hours;
            saveInput.Saturday.Minutes = disabledDays.Contains(HourEditDay.Saturday) ? 0 : weekInput.Saturday.Minutes;
            saveInput.Saturday.Kilometers = disabledDays.Contains(HourEditDay.Saturday) ? 0 : weekInput.Saturday.Kilometers;
            // Sunday
            saveInput.Sunday.Hours = disabledDays.Contains(HourEditDay.Sunday) ? 0 : weekInput.Sunday.Hours;
            saveInput.Sunday.Minutes = disabledDays.Contains(HourEditDay.Sunday) ? 0 : weekInput.Sunday.Minutes;
            saveInput.Sunday.Kilometers = disabledDays.Contains(HourEditDay.Sunday) ? 0 : weekInput.Sunday.Kilometers;

            return saveInput;
        }

        /// <summary>
        /// Sets the time value of the provided day.
        /// </summary>
        /// <param name="day">The day to set the value for.</param>
        /// <param name="hours">The number of hours to set.</param>
        /// <param name="minutes">The number of minutes to set.</param>
        /// <param name="updateEditMemory">Whether the day should be remembered as edited.</param>
        public void SetDayValue(HourEditDay day, int hours, int minutes, bool updateEditMemory = true)
        {
            SetDayValue(day, new DayValue(hours, minutes), updateEditMemory);
        }

        /// <summary>
        /// Sets the kilometer value of the provided day.
        /// </summary>
        /// <param name="day">The day to set the value for.</param>
        /// <param name="kilometers">The number of kilometers to set.</param>
        /// <param name="updateEditMemory">Whether the day should be remembered as edited.</param>
        public void SetDayValue(HourEditDay day, int kilometers, bool updateEditMemory = true)
        {
            SetDayValue(day, new DayValue(kilometers), updateEditMemory);
        }

        /// <summary>
        /// Sets the value of the provided day, either as time or as kilometers based on <see cref="UseKilometers"/>.
        /// </summary>
        /// <param name="day">The day to set the value for.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="updateEditMemory">Whether the day should be remembered as edited.</param>
        public void SetDayValue(HourEditDay day, DayValue value, bool updateEditMemory = true)
        {
            // Only the part of the value that matches the current mode is applied. The hours and
            // minutes are ignored in kilometer mode, and the kilometers otherwise.
            if (useKilometers)
                ApplyKilometer(day, value.Kilometers);
            else
                ApplyTime(day, value.Hours, value.Minutes);

            // With updateEditMemory false, the value is stored but the day is not recorded in
            // editMemory.
            if (updateEditMemory)
                editMemory[day] = true;
        }

        /// <summary>
        /// Sets whether the time-picker value is used on the first day selection.
        /// </summary>
        /// <param name="doUpdateTime">Whether to use the time-picker value.</param>
        public void SetSelectedTimeOnFirstDaySelection(bool doUpdateTime)
        {
            updateTimepickerOnFirstDaySelection = doUpdateTime;
        }

        /// <summary>
        /// Marks all days of the week as visited.
        /// </summary>
        public void MarkAllVisited()
        {
            MarkVisited(HourEditDay.Monday, HourEditDay.Tuesday, HourEditDay.Wednesday, HourEditDay.Thursday, HourEditDay.Friday, HourEditDay.Saturday, HourEditDay.Sunday);
        }

        /// <summary>
        /// Marks the provided days as visited.
        /// </summary>
        /// <param name="days">The days to mark.</param>
        public void MarkVisited(params HourEditDay[] days)
        {
            // An empty call changes nothing.
            if (days.Length != 0)
            {
                foreach (var visitedDay in days)
                {
                    editMemory[visitedDay] = true;
                }
            }
        }

        #endregion

        #region Widget State Management

        /// <summary>
        /// Retrieves the <c>IParcelable</c> state of the current widget instance.
        /// </summary>
        /// <returns>The <c>IParcelable</c> state of the widget.</returns>
        protected override IParcelable OnSaveInstanceState()
        {
            return GetParcelableInstanceState();
        }


        /// <summary>
        /// Sets the day value and time-picker state from the provided <c>WorkingHoursWidgetState</c>.
        /// <para>
        /// Also resets the view to the correct state based on which days were disabled or had an
        /// active selection.
        /// </para>
        /// </summary>
        /// <param name="state">The <c>IParcelable</c> state to load the state from.</param>
        protected override void OnRestoreInstanceState(IParcelable state)
        {
            RestoreParcelableState(state);
        }

        /// <summary>
        /// Retrieves the instance state as a <c>WorkingHoursWidgetState</c> which is <c>IParcelable</c>.
        /// <para>
        /// Note: Use this to set a widget state if it's not within an Android Activity/Fragment.
        /// </para>
        /// </summary>
        public IParcelable GetParcelableInstanceState()
        {
            // The base state is wrapped, so the LinearLayout state is saved and restored together
            // with the widget data.
            var allStateData = base.OnSaveInstanceState();
            var workingHoursState = new WorkingHoursWidgetState(allStateData);

            // The value -1 means that there is no active day. RestoreParcelableState treats any
            // negative value as none.
            workingHoursState.ActiveDay = HasActiveDay ? ((int)activeDay) : -1;
            workingHoursState.ActiveDisabledDay = hasActiveDisabledDay ? ((int)activeDisabledDay) : -1;
            workingHoursState.SelectedHour = currentHour;
            workingHoursState.SelectedMinute = currentMinute;
            workingHoursState.SelectedKilometer = currentKilometer;
            workingHoursState.DisabledDays = disabledDays;
            // The week input is saved as a string and read back through the WeekInputState string
            // constructor, so the two formats must match.
            workingHoursState.SerializedWeekInputState = weekInput.ToString();
            workingHoursState.EditMemory = editMemory;
            workingHoursState.UseKilometers = useKilometers;

            return workingHoursState;
        }

        /// <summary>
        /// Sets the day value and time-picker state from the provided <c>WorkingHoursWidgetState</c>.
        /// <para>
        /// Also resets the view to the correct state based on which days were disabled or had an
        /// active selection.
        /// </para>
        /// </summary>
        /// <param name="state">The <c>IParcelable</c> state to load the state from.</param>
        public void RestoreParcelableState(IParcelable state)
        {
            if (state == null)
                return;

            // A state of any other type is given unchanged to the base class, and the widget
            // fields are left as they are.
            var widgetState = state as WorkingHoursWidgetState;

            // We assume state is correct, so if it isn't WorkingHoursWidgetState
            if (widgetState == null)
            {
                base.OnRestoreInstanceState(state);
            }
            else
            {
                base.OnRestoreInstanceState(widgetState.SuperState);

                // Set load State Flag
                doUpdateOnPickerChange = false;
                isRestoringInstanceState = true;

                hasActiveDay = widgetState.ActiveDay >= 0;
                // Without an active day, activeDay falls back to the enum value 0, and
                // hasActiveDay keeps the real meaning.
                activeDay = (HourEditDay)(hasActiveDay ? widgetState.ActiveDay : 0);
                hasActiveDisabledDay = widgetState.ActiveDisabledDay >= 0;
                activeDisabledDay = (HourEditDay)(hasActiveDisabledDay ? widgetState.ActiveDisabledDay : 0);

                currentHour = widgetState.SelectedHour;
                currentMinute = widgetState.SelectedMinute;
                currentKilometer = widgetState.SelectedKilometer;

                weekInput = new WeekInputState(widgetState.SerializedWeekInputState);
                editMemory = widgetState.EditMemory;
                useKilometers = widgetState.UseKilometers;

                // The wheels are moved while updates are suppressed, so only the current* fields
                // are updated and no day value changes.
                hourWheelView.SetCurrentItem(currentHour);
                minuteWheelView.SetCurrentItem(pickerValueFactory.GetMinuteIndexForValue(currentMinute));
                SetKilometerWheelViews(CurrentKilometerToInt());

                // DisableDay clears the value of each disabled day again and, because of the
                // restore flag, leaves the active-day state alone.
                foreach (var disabledDay in widgetState.DisabledDays)
                {
                    DisableDay(disabledDay);
                }

                // The active state is restored after the disabled days. SetActiveDay is called
                // with updateValue false, so the restored picker values are not written into the
                // day.
                if (HasActiveDay)
                {
                    SetActiveDay(activeDay, false);
                }
                else if (hasActiveDisabledDay)
                {
                    SetActiveDisabledDay(activeDisabledDay);
                }
                else
                {
                    EnsureNoDayActive();
                }

                UpdateValueLabels();

                // Reset Load State flag
                doUpdateOnPickerChange = true;
                isRestoringInstanceState = false;
            }
        }
        #endregion

        #region Day translations

        public void SetDayTranslations(DayTranslations newTranslations)
        {
            // A null value falls back to the default translations instead of keeping the previous
            // ones.
            dayTranslations = newTranslations ?? new DayTranslations();

            LoadTranslations();
        }

        /// <summary>
        /// Loads day translations into the view.
        /// </summary>
        private void LoadTranslations()
        {
            // The labels are loaded first, then the day cells, which show either values or
            // translated day names, as UpdateValueLabels decides.
            ReloadLabelTranslations();
            UpdateValueLabels();
        }

        /// <summary>
        /// Reloads the label translations to match the provided, or default, DayTranslation definition.
        /// </summary>
        private void ReloadLabelTranslations()
        {
            if (labelViewsHolder != null && dayTranslations != null)
            {
                labelViewsHolder.SetDayLabel(HourEditDay.Monday, dayTranslations.GetDayTranslation(HourEditDay.Monday));
                labelViewsHolder.SetDayLabel(HourEditDay.Tuesday, dayTranslations.GetDayTranslation(HourEditDay.Tuesday));
                labelViewsHolder.SetDayLabel(HourEditDay.Wednesday, dayTranslations.GetDayTranslation(HourEditDay.Wednesday));
                labelViewsHolder.SetDayLabel(HourEditDay.Thursday, dayTranslations.GetDayTranslation(HourEditDay.Thursday));
                labelViewsHolder.SetDayLabel(HourEditDay.Friday, dayTranslations.GetDayTranslation(HourEditDay.Friday));
                labelViewsHolder.SetDayLabel(HourEditDay.Saturday, dayTranslations.GetDayTranslation(HourEditDay.Saturday));
                labelViewsHolder.SetDayLabel(HourEditDay.Sunday, dayTranslations.GetDayTranslation(HourEditDay.Sunday));
            }
        }

        #endregion

        #region Update Value Labels

        private void UpdateValueLabels()
        {
            // The check uses the saveable input, so values stored for disabled days do not count
            // as entered.
            var valueWeek = GetCurrentInput();

            // Every branch that follows shows the label row and the value texts, except the last
            // one. Day names are shown in the cells only when no value is entered and no day is
            // disabled.
            if (HasActiveDay && AnyTimeOrKilometersRegistered(valueWeek))
            {
                labelViewsHolder.SetVisibility(ViewStates.Visible);
                SetValueTimeOrKilometerTexts();
            }
            else if (HasActiveDay && !AnyTimeOrKilometersRegistered(valueWeek))
            {
                labelViewsHolder.SetVisibility(ViewStates.Visible);
                SetValueTimeOrKilometerTexts();
            }
            else if (hasActiveDisabledDay && AnyTimeOrKilometersRegistered(valueWeek))
            {
                labelViewsHolder.SetVisibility(ViewStates.Visible);
                SetValueTimeOrKilometerTexts();
            }
            else if (AnyTimeOrKilometersRegistered(valueWeek)) // Edge case: !hasActiveDay (implicit cond since all checks before would have failed)
            {
                labelViewsHolder.SetVisibility(ViewStates.Visible);
                SetValueTimeOrKilometerTexts();
            }
            else
            {
                // When days are disabled, the label row stays visible and the cells show values,
                // so a blocked day shows an empty cell.
                bool hasDisabledDays = disabledDays != null && disabledDays.Count > 0;
                labelViewsHolder.SetVisibility(hasDisabledDays ? ViewStates.Visible : ViewStates.Invisible);
                if (hasDisabledDays)
                    SetValueTimeOrKilometerTexts();
                else
                    SetValueDayLabelTexts();
            }
        }

        private void SetValueTimeOrKilometerTexts()
        {
            if (useKilometers)
            {
                // A disabled day always shows an empty text, whatever value is stored for it.
                dayViewsHolder.SetDayText(HourEditDay.Monday, disabledDays.Contains(HourEditDay.Monday) ? string.Empty : GetKilometerText(weekInput.Monday.Kilometers));
                dayViewsHolder.SetDayText(HourEditDay.Tuesday, disabledDays.Contains(HourEditDay.Tuesday) ? string.Empty : GetKilometerText(weekInput.Tuesday.Kilometers));
                dayViewsHolder.SetDayText(HourEditDay.Wednesday, disabledDays.Contains(HourEditDay.Wednesday) ? string.Empty : GetKilometerText(weekInput.Wednesday.Kilometers));
                dayViewsHolder.SetDayText(HourEditDay.Thursday, disabledDays.Contains(HourEditDay.Thursday) ? string.Empty : GetKilometerText(weekInput.Thursday.Kilometers));
                dayViewsHolder.SetDayText(HourEditDay.Friday, disabledDays.Contains(HourEditDay.Friday) ? string.Empty : GetKilometerText(weekInput.Friday.Kilometers));
                dayViewsHolder.SetDayText(HourEditDay.Saturday, disabledDays.Contains(HourEditDay.Saturday) ? string.Empty : GetKilometerText(weekInput.Saturday.Kilometers));
                dayViewsHolder.SetDayText(HourEditDay.Sunday, disabledDays.Contains(HourEditDay.Sunday) ? string.Empty : GetKilometerText(weekInput.Sunday.Kilometers));
            }
            else
            {
                dayViewsHolder.SetDayText(HourEditDay.Monday, disabledDays.Contains(HourEditDay.Monday) ? string.Empty : GetTimeText(weekInput.Monday.Hours, weekInput.Monday.Minutes));
                dayViewsHolder.SetDayText(HourEditDay.Tuesday, disabledDays.Contains(HourEditDay.Tuesday) ? string.Empty : GetTimeText(weekInput.Tuesday.Hours, weekInput.Tuesday.Minutes));
                dayViewsHolder.SetDayText(HourEditDay.Wednesday, disabledDays.Contains(HourEditDay.Wednesday) ? string.Empty : GetTimeText(weekInput.Wednesday.Hours, weekInput.Wednesday.Minutes));
                dayViewsHolder.SetDayText(HourEditDay.Thursday, disabledDays.Contains(HourEditDay.Thursday) ? string.Empty : GetTimeText(weekInput.Thursday.Hours, weekInput.Thursday.Minutes));
                dayViewsHolder.SetDayText(HourEditDay.Friday, disabledDays.Contains(HourEditDay.Friday) ? string.Empty : GetTimeText(weekInput.Friday.Hours, weekInput.Friday.Minutes));
                dayViewsHolder.SetDayText(HourEditDay.Saturday, disabledDays.Contains(HourEditDay.Saturday) ? string.Empty : GetTimeText(weekInput.Saturday.Hours, weekInput.Saturday.Minutes));
                dayViewsHolder.SetDayText(HourEditDay.Sunday, disabledDays.Contains(HourEditDay.Sunday) ? string.Empty : GetTimeText(weekInput.Sunday.Hours, weekInput.Sunday.Minutes));
            }
        }

        private void SetValueDayLabelTexts()
        {
            dayViewsHolder.SetDayText(HourEditDay.Monday, dayTranslations.GetDayTranslation(HourEditDay.Monday));
            dayViewsHolder.SetDayText(HourEditDay.Tuesday, dayTranslations.GetDayTranslation(HourEditDay.Tuesday));
            dayViewsHolder.SetDayText(HourEditDay.Wednesday, dayTranslations.GetDayTranslation(HourEditDay.Wednesday));
            dayViewsHolder.SetDayText(HourEditDay.Thursday, dayTranslations.GetDayTranslation(HourEditDay.Thursday));
            dayViewsHolder.SetDayText(HourEditDay.Friday, dayTranslations.GetDayTranslation(HourEditDay.Friday));
            dayViewsHolder.SetDayText(HourEditDay.Saturday, dayTranslations.GetDayTranslation(HourEditDay.Saturday));
            dayViewsHolder.SetDayText(HourEditDay.Sunday, dayTranslations.GetDayTranslation(HourEditDay.Sunday));
        }

        private bool AnyTimeOrKilometersRegistered(WeekInputState state)
        {
            if (state == null)
                return false;

            // Only the unit of the current mode counts. Hours in kilometer mode, or kilometers in
            // time mode, do not count as entered.
            if (useKilometers)
            {
                if (state.Monday != null && state.Monday.Kilometers > 0) { return true; }
                else if (state.Tuesday != null && state.Tuesday.Kilometers > 0) { return true; }
                else if (state.Wednesday != null && state.Wednesday.Kilometers > 0) { return true; }
                else if (state.Thursday != null && state.Thursday.Kilometers > 0) { return true; }
                else if (state.Friday != null && state.Friday.Kilometers > 0) { return true; }
                else if (state.Saturday != null && state.Saturday.Kilometers > 0) { return true; }
                else if (state.Sunday != null && state.Sunday.Kilometers > 0) { return true; }
                return false;
            }
            else
            {
                if (state.Monday != null && (state.Monday.Hours > 0 || state.Monday.Minutes > 0)) { return true; }
                else if (state.Tuesday != null && (state.Tuesday.Hours > 0 || state.Tuesday.Minutes > 0)) { return true; }
                else if (state.Wednesday != null && (state.Wednesday.Hours > 0 || state.Wednesday.Minutes > 0)) { return true; }
                else if (state.Thursday != null && (state.Thursday.Hours > 0 || state.Thursday.Minutes > 0)) { return true; }
                else if (state.Friday != null && (state.Friday.Hours > 0 || state.Friday.Minutes > 0)) { return true; }
                else if (state.Saturday != null && (state.Saturday.Hours > 0 || state.Saturday.Minutes > 0)) { return true; }
                else if (state.Sunday != null && (state.Sunday.Hours > 0 || state.Sunday.Minutes > 0)) { return true; }
                return false;
            }
        }

        private string GetTimeText(int hours, int minutes)
        {
            // A zero time shows an empty cell rather than "0".
            if (hours == 0 && minutes == 0)
            {
                return string.Empty;
            }
            else
            {
                // The minutes are padded to two digits and left out when zero. For example, (8, 5)
                // gives "8:05", (8, 30) gives "8:30" and (8, 0) gives "8".
                var latterMins = minutes < 1 ? string.Empty : string.Format("{0}{1}", minutes < 10 ? "0" : string.Empty, minutes);
                var prep = string.Format("{0}{1}{2}", hours, minutes < 1 ? string.Empty : ":", latterMins);

                return prep;
            }
        }

        private string GetKilometerText(int kilometers)
        {
            if (kilometers == 0)
            {
                return string.Empty;
            }
            else
            {
                // The value and the unit are on separate lines. For example, 42 gives "42", a line
                // break, and then the translated abbreviation.
                var prep = kilometers.ToString();
                prep += ("\n" + dayTranslations.KilometerAbbreviationTranslation);

                return prep;
            }
        }

        #endregion

        #region Event Management

        /// <summary>
        /// Invokes the <seealso cref="EditPickerShown"/> event with the required <seealso cref="EventArgs"/>.
        /// </summary>
        private void RaiseEditPickerShown()
        {
            // The handler is copied to a local first, so that an unsubscribe between the check and
            // the call cannot leave a null.
            var eventHandler = EditPickerShown;
            eventHandler?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Event that is raised whenever the user input changed.
        /// </summary>
        public event EventHandler InputChanged;

        /// <summary>
        /// Invokes the <seealso cref="ActiveDayChanged"/> event with the required <seealso cref="ActiveDayEditEventArgs"/>.
        /// </summary>
        /// <param name="hasAnActiveDay">Whether there is an active day selected.</param>
        /// <param name="newActiveDay">The new active day.</param>
        private void RaiseActiveDayChanged(bool hasAnActiveDay, HourEditDay newActiveDay)
        {
            ActiveDayChanged?.Invoke(this, new ActiveDayEditEventArgs(hasAnActiveDay, newActiveDay));
        }

        /// <summary>
        /// Event that is raised when the active day changed.
        /// </summary>
        public event EventHandler<ActiveDayEditEventArgs> ActiveDayChanged;

        #endregion

        #region Cleanup

        /// <summary>
        /// Dispose of resources properly.
        /// </summary>
        /// <param name="disposing">Whether we are disposing of this widget.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The holders and the square listener are released and all wheel handlers are
                // detached before base.Dispose, while the views are still reachable.
                DestructSubElements();
                EnsureSquareAdjustorRemoved();

                DestructTimePickers();
            }
            base.Dispose(disposing);
        }

        private void DestructSubElements()
        {
            dayViewsHolder.Destruct();

            labelViewsHolder.Destruct();

            dayBackgroundDefinitions.Clear();
        }

        private void DestructTimePickers()
        {
            if (hourWheelView != null)
            {
                // Detaching the handlers stops the wheels from calling back into a disposed
                // widget.
                hourWheelView.SelectionChanged -= OnHourPickerSelectionChanged;
            }
            if (minuteWheelView != null)
            {
                minuteWheelView.SelectionChanged -= OnMinutePickerSelectionChanged;
            }
            if (kilometerHunderdWheelView != null)
            {
                kilometerHunderdWheelView.SelectionChanged -= OnHundredKilometerPickerSelectionChanged;
            }
            if (kilometerTenWheelView != null)
            {
                kilometerTenWheelView.SelectionChanged -= OnTenKilometerPickerSelectionChanged;
            }
            if (kilometerOneWheelView != null)
            {
                kilometerOneWheelView.SelectionChanged -= OnOneKilometerPickerSelectionChanged;
            }
        }

        private void EnsureSquareAdjustorRemoved()
        {
            if (dayViewsHolder != null && dayViewsHolder.LineLayout != null && squareAdjustor != null)
            {
                // The same listener instance that was added in EnsureDaysWillRenderAsSquares is
                // removed here.
                dayViewsHolder.LineLayout.ViewTreeObserver.RemoveOnGlobalLayoutListener(squareAdjustor);
            }
        }
        #endregion
    }
}
