/*
 * Holds a button's text colors for idle, pressed and disabled states and raises PropertyChanged
 * with the property's name on every assignment, even when the value is unchanged, so bound views
 * can refresh.
 */
using System.ComponentModel;
using System.Drawing;

namespace MileFen.Core.Models.Molecules.Buttons
{
    public class DefaultButtonTextColor : INotifyPropertyChanged
    {
        private Color _textColorIdle;

        public Color TextColorIdle
        {
            get => _textColorIdle;
            set
            {
                _textColorIdle = value;
                NotifyPropertyChanged(nameof(TextColorIdle));
            }
        }

        public Color _textColorPressed;

        public Color TextColorPressed
        {
            get => _textColorPressed;

            set
            {
                _textColorPressed = value;
                NotifyPropertyChanged(nameof(TextColorPressed));
            }
        }

        private Color _textColorDisabled;

        public Color TextColorDisabled
        {
            get => _textColorDisabled;
            set
            {
                _textColorDisabled = value;
                NotifyPropertyChanged(nameof(TextColorDisabled));
            }
        }
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Each setter passes its name through nameof, so the CallerMemberName default is not
        /// relied on; the null-conditional invoke skips raising when nothing is subscribed.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
