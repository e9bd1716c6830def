 /*
  * Bindable facet value with a code, display text and selected state, plus a background colour
  * taken from the shared colour set.
  */
 using MvvmCross.ViewModels;
using MileFen.Core.Resources.ColorSets;
using System.Drawing;

namespace MeltaVo.Core.Model.Vacancies
{
    public class SearchFacetValue : MvxNotifyPropertyChanged
    {
        private string _code;
        private string _value;
        private bool _selected;

        public string Code
        {
            get => _code;
            // SetProperty only stores the value and raises PropertyChanged when the new value
            // differs from the old one.
            set => SetProperty(ref _code, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        public Color PageBackgroundColor
        {
            // The colour is read from ColorSets.Background on each get and is not stored on this
            // object.
            get => ColorSets.Background;
        }
    }
}
