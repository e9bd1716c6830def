/*
 * Holds a horizontal row of toggle buttons, each with an equal width, and keeps exactly the one at
 * CurrentIndex checked. A button becoming checked calls back into CurrentIndex, which unchecks the
 * rest and notifies bindings. Clicks on buttons that are enabled views run
 * ToggleButtonClickedCommand with their index. The _updating flag separates checked-state changes
 * made by the bar itself from those started by a button.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.TabBars;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.TabBars;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.TabBars
{
    /// <summary>
    /// A row of toggle buttons of which one is checked: CurrentIndex. Checking another button
    /// unchecks the others; every tap on a button (the checked one too) runs
    /// ToggleButtonClickedCommand with its index.
    /// </summary>
    public class TabBar : Container, ITabBar
    {
        private readonly List<IToggleButton> _toggleButtons = new();
        /// <summary>
        /// -1 means nothing chosen yet, and SetToggleButtons treats it as "no earlier choice".
        /// </summary>
        private int _currentIndex = -1;
        /// <summary>
        /// True only while CurrentIndex is writing IsChecked on each button, so the handler can
        /// ignore the events these writes raise.
        /// </summary>
        private bool _updating;

        public TabBar(Context context) : base(context) { }
        protected TabBar(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TabBar(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public List<IToggleButton> ToggleButtons => _toggleButtons;

        public int ItemCount => _toggleButtons.Count;

        public IMvxAsyncCommand<int> ToggleButtonClickedCommand { get; set; }

        public int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                // Any value is stored as given. An index outside the list, such as 5 with 3
                // buttons, leaves every button unchecked.
                _currentIndex = value;
                _updating = true;
                // Setting IsChecked on the buttons raises their CheckedStateChanged; without the
                // flag, the handler would set CurrentIndex again inside this loop.
                for (var i = 0; i < _toggleButtons.Count; i++)
                {
                    _toggleButtons[i].IsChecked = i == value;
                }
                _updating = false;
            }
        }

        /// <summary>
        /// Replaces all buttons. The old ones are unhooked and removed from the view before the new
        /// ones are added and subscribed.
        /// </summary>
        public void SetToggleButtons(List<IToggleButton> toggleButtons, int indexInitialCheckedItem = -1)
        {
            foreach (var button in _toggleButtons)
            {
                button.CheckedStateChanged -= OnToggleButtonCheckedStateChanged;
                if (button is View view) { view.Click -= OnToggleButtonClicked; RemoveView(view); }
            }
            _toggleButtons.Clear();
            // A null list leaves the bar empty and keeps _currentIndex as it was.
            if (toggleButtons == null) return;
            foreach (var button in toggleButtons)
            {
                _toggleButtons.Add(button);
                if (button is View view)
                {
                    // Width 0 with weight 1 shares the bar's width equally among the buttons.
                    view.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
                    AddView(view);
                    view.Click += OnToggleButtonClicked;
                }
                // Buttons that are not Views still take part in the checked logic, but they are
                // not shown or hooked to clicks.
                button.CheckedStateChanged += OnToggleButtonCheckedStateChanged;
            }
            // An explicit index wins. Otherwise the earlier index is kept if it still fits the new
            // list, else 0 is used: an earlier index of 2 stays 2 with 3 new buttons and becomes 0
            // with 2.
            CurrentIndex = indexInitialCheckedItem >= 0 ? indexInitialCheckedItem : _currentIndex >= 0 && _currentIndex < _toggleButtons.Count ? _currentIndex : 0;
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            BackgroundColor = TabBarStyles.TabBarStyle.BackgroundColor;
            PaddingLeft = TabBarStyles.TabBarStyle.PaddingLeft;
            PaddingRight = TabBarStyles.TabBarStyle.PaddingRight;
            PaddingTop = 0;
            PaddingBottom = 0;
            Spacing = 0;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
        }

        private void OnToggleButtonCheckedStateChanged(object sender, bool isChecked)
        {
            // Unchecking is ignored; only a button turning checked moves the selection.
            if (_updating || !isChecked) return;
            var index = _toggleButtons.IndexOf(sender as IToggleButton);
            if (index < 0) return;
            CurrentIndex = index;
            // The bar notifies here but not in the CurrentIndex setter, so a binding sees changes
            // started by a button and not its own writes.
            NotifyPropertyChanged(nameof(CurrentIndex));
        }

        private void OnToggleButtonClicked(object sender, EventArgs e)
        {
            // Disabled buttons do not run the command. The index comes from the list, and the
            // command is started without being awaited.
            if (sender is IToggleButton { IsDisabled: false } button) ToggleButtonClickedCommand?.ExecuteAsync(_toggleButtons.IndexOf(button));
        }
    }
}
