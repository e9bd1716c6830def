/*
 * Observable container for a multi-line input field's look in seven states: idle, success idle,
 * error idle, active, success active, error active and read-only. Each state has a border width
 * and text, hint text, background and border colors; the three active states also carry a cursor
 * color. Every setter goes through MvvmCross SetProperty, which stores the value and raises
 * PropertyChanged under the calling property's name only when it differs from the stored one. The
 * class holds values only and does not choose which state applies.
 */
using MvvmCross.ViewModels;

using Color = System.Drawing.Color;

namespace MileFen.Core.Models.Molecules.MultiLineInputFields
{
    public class StateStyling : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Until assigned, each width is 0 and each color is default(Color), which equals
        /// Color.Empty, with zero alpha, red, green and blue.
        /// </summary>
        private float _idleBorderWidth;
        private Color _idleTextColor;
        private Color _idleHintTextColor;
        private Color _idleBackgroundColor;
        private Color _idleBorderColor;

        /// <summary>
        /// SetProperty compares the new width with the stored one, so assigning the same number
        /// again raises no PropertyChanged.
        /// </summary>
        public float IdleBorderWidth
        {
            get => _idleBorderWidth;

            // The value is stored before the event is raised, so a handler reading IdleBorderWidth
            // sees the new width.
            set => SetProperty(ref _idleBorderWidth, value);
        }

        /// <summary>
        /// Color equality also compares the named-color identity, so Color.Red and
        /// Color.FromArgb(255, 255, 0, 0) count as different and switching between them still
        /// notifies.
        /// </summary>
        public Color IdleTextColor
        {
            get => _idleTextColor;

            set => SetProperty(ref _idleTextColor, value);
        }

        public Color IdleHintTextColor
        { 
            get => _idleHintTextColor;

            set => SetProperty(ref _idleHintTextColor, value);
        }

        public Color IdleBackgroundColor
        {
            get => _idleBackgroundColor;

            set => SetProperty(ref _idleBackgroundColor, value);
        }

        public Color IdleBorderColor
        {
            get => _idleBorderColor;

            set => SetProperty(ref _idleBorderColor, value);
        }

        /// <summary>
        /// Success idle repeats the idle group's five values one to one; setting a whole group
        /// raises up to five separate notifications, one per changed property.
        /// </summary>
        private float _successIdleBorderWidth;
        private Color _successIdleTextColor;
        private Color _successIdleHintTextColor;
        private Color _successIdleBackgroundColor;
        private Color _successIdleBorderColor;

        public float SuccessIdleBorderWidth
        {
            get => _successIdleBorderWidth;

            set => SetProperty(ref _successIdleBorderWidth, value);
        }

        public Color SuccessIdleTextColor
        {
            get => _successIdleTextColor;

            set => SetProperty(ref _successIdleTextColor, value);
        }

        public Color SuccessIdleHintTextColor
        {
            get => _successIdleHintTextColor;

            set => SetProperty(ref _successIdleHintTextColor, value);
        }

        public Color SuccessIdleBackgroundColor
        {
            get => _successIdleBackgroundColor;

            set => SetProperty(ref _successIdleBackgroundColor, value);
        }

        public Color SuccessIdleBorderColor
        {
            get => _successIdleBorderColor;

            set => SetProperty(ref _successIdleBorderColor, value);
        }
        
        /// <summary>
        /// Error idle also has exactly the idle group's five members; none of the idle groups has a
        /// cursor color.
        /// </summary>
        private float _errorIdleBorderWidth;
        private Color _errorIdleTextColor;
        private Color _errorIdleHintTextColor;
        private Color _errorIdleBackgroundColor;
        private Color _errorIdleBorderColor;

        public float ErrorIdleBorderWidth
        {
            get => _errorIdleBorderWidth;

            set => SetProperty(ref _errorIdleBorderWidth, value);
        }

        public Color ErrorIdleTextColor
        {
            get => _errorIdleTextColor;

            set => SetProperty(ref _errorIdleTextColor, value);
        }

        public Color ErrorIdleHintTextColor
        {
            get => _errorIdleHintTextColor;

            set => SetProperty(ref _errorIdleHintTextColor, value);
        }

        public Color ErrorIdleBackgroundColor
        {
            get => _errorIdleBackgroundColor;

            set => SetProperty(ref _errorIdleBackgroundColor, value);
        }

        public Color ErrorIdleBorderColor
        {
            get => _errorIdleBorderColor;

            set => SetProperty(ref _errorIdleBorderColor, value);
        }
        
        /// <summary>
        /// Active adds a sixth value, the cursor color, to the five shared with the idle groups.
        /// </summary>
        private float _activeBorderWidth;
        private Color _activeTextColor;
        private Color _activeHintTextColor;
        private Color _activeBackgroundColor;
        private Color _activeBorderColor;
        private Color _activeCursorColor;

        /// <summary>
        /// Widths are plain floats with no range check, so any value is stored as given.
        /// </summary>
        public float ActiveBorderWidth
        {
            get => _activeBorderWidth;

            set => SetProperty(ref _activeBorderWidth, value);
        }

        public Color ActiveTextColor
        {
            get => _activeTextColor;

            set => SetProperty(ref _activeTextColor, value);
        }

        public Color ActiveHintTextColor
        {
            get => _activeHintTextColor;

            set => SetProperty(ref _activeHintTextColor, value);
        }

        public Color ActiveBackgroundColor
        {
            get => _activeBackgroundColor;

            set => SetProperty(ref _activeBackgroundColor, value);
        }

        public Color ActiveBorderColor
        {
            get => _activeBorderColor;
            set => SetProperty(ref _activeBorderColor, value);
        }

        /// <summary>
        /// A cursor color exists only in the three active groups.
        /// </summary>
        public Color ActiveCursorColor
        {
            get => _activeCursorColor;
            set => SetProperty(ref _activeCursorColor, value);
        }

        /// <summary>
        /// Backing fields from here on start with a capital after the underscore; the event name
        /// still comes from the calling property through SetProperty's caller-name parameter, so it
        /// reads SuccessActiveBorderWidth and so on.
        /// </summary>
        private float _SuccessActiveBorderWidth;
        private Color _SuccessActiveTextColor;
        private Color _SuccessActiveHintTextColor;
        private Color _SuccessActiveBackgroundColor;
        private Color _SuccessActiveBorderColor;
        private Color _SuccessActiveCursorColor;

        public float SuccessActiveBorderWidth
        {
            get => _SuccessActiveBorderWidth;

            set => SetProperty(ref _SuccessActiveBorderWidth, value);
        }

        public Color SuccessActiveTextColor
        {
            get => _SuccessActiveTextColor;

            set => SetProperty(ref _SuccessActiveTextColor, value);
        }

        public Color SuccessActiveHintTextColor
        {
            get => _SuccessActiveHintTextColor;

            set => SetProperty(ref _SuccessActiveHintTextColor, value);
        }

        public Color SuccessActiveBackgroundColor
        {
            get => _SuccessActiveBackgroundColor;

            set => SetProperty(ref _SuccessActiveBackgroundColor, value);
        }

        public Color SuccessActiveBorderColor
        {
            get => _SuccessActiveBorderColor;
            set => SetProperty(ref _SuccessActiveBorderColor, value);
        }

        public Color SuccessActiveCursorColor
        {
            get => _SuccessActiveCursorColor;
            set => SetProperty(ref _SuccessActiveCursorColor, value);
        }

        /// <summary>
        /// Error active mirrors the active group member for member, cursor color included.
        /// </summary>
        private float _ErrorActiveBorderWidth;
        private Color _ErrorActiveTextColor;
        private Color _ErrorActiveHintTextColor;
        private Color _ErrorActiveBackgroundColor;
        private Color _ErrorActiveBorderColor;
        private Color _ErrorActiveCursorColor;

        public float ErrorActiveBorderWidth
        {
            get => _ErrorActiveBorderWidth;

            set => SetProperty(ref _ErrorActiveBorderWidth, value);
        }

        public Color ErrorActiveTextColor
        {
            get => _ErrorActiveTextColor;

            set => SetProperty(ref _ErrorActiveTextColor, value);
        }

        public Color ErrorActiveHintTextColor
        {
            get => _ErrorActiveHintTextColor;

            set => SetProperty(ref _ErrorActiveHintTextColor, value);
        }

        public Color ErrorActiveBackgroundColor
        {
            get => _ErrorActiveBackgroundColor;

            set => SetProperty(ref _ErrorActiveBackgroundColor, value);
        }

        public Color ErrorActiveBorderColor
        {
            get => _ErrorActiveBorderColor;
            set => SetProperty(ref _ErrorActiveBorderColor, value);
        }

        public Color ErrorActiveCursorColor
        {
            get => _ErrorActiveCursorColor;
            set => SetProperty(ref _ErrorActiveCursorColor, value);
        }

        /// <summary>
        /// Read-only has the same five values as the idle groups and no cursor color.
        /// </summary>
        private float _ReadOnlyBorderWidth;
        private Color _ReadOnlyTextColor;
        private Color _ReadOnlyHintTextColor;
        private Color _ReadOnlyBackgroundColor;
        private Color _ReadOnlyBorderColor;

        public float ReadOnlyBorderWidth
        {
            get => _ReadOnlyBorderWidth;

            set => SetProperty(ref _ReadOnlyBorderWidth, value);
        }

        public Color ReadOnlyTextColor
        {
            get => _ReadOnlyTextColor;

            set => SetProperty(ref _ReadOnlyTextColor, value);
        }

        public Color ReadOnlyHintTextColor
        {
            get => _ReadOnlyHintTextColor;

            set => SetProperty(ref _ReadOnlyHintTextColor, value);
        }

        public Color ReadOnlyBackgroundColor
        {
            get => _ReadOnlyBackgroundColor;
            set => SetProperty(ref _ReadOnlyBackgroundColor, value);
        }

        public Color ReadOnlyBorderColor
        {
            get => _ReadOnlyBorderColor;
            set => SetProperty(ref _ReadOnlyBorderColor, value);
        }
    }
}
