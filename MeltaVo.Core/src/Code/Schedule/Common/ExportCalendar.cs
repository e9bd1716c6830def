/*
 * Describes one calendar that can be chosen as an export target, with its name, colour, external
 * identifier, account and edit permissions. Only IsChecked raises PropertyChanged, so a bound
 * checkbox stays in sync while the other properties do not notify.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ExportCalendar : INotifyPropertyChanged
    {
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsNew { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }

        public string ExternalID { get; set; }

        public bool CanEditCalendar { get; set; }

        public bool CanEditEvents { get; set; }

        public string AccountName { get; set; }

        private bool _isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, here IsChecked.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Any list that displays items through ToString shows the calendar name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
