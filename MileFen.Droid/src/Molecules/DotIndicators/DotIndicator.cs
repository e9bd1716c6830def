/*
 * Builds a horizontal row of clickable image dots, one per ItemCount, and paints each dot as
 * disabled, active or inactive. Setting ItemCount rebuilds every dot and wires its tap to
 * SelectIndex, while CurrentIndex and ToggleDisabledStateAtIndex only repaint through UpdateDots.
 * A tap on an enabled dot that is not current sets CurrentIndex, then raises CurrentIndexChanged
 * and runs CurrentIndexChange. The image and color properties are read only when UpdateDots runs,
 * so a change to them shows after the next repaint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.DotIndicator;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Containers;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.DotIndicators
{
    /// <summary>
    /// A row of ItemCount dots of which the one at CurrentIndex is active; tapping a dot makes it
    /// current (CurrentIndexChanged, CurrentIndexChange).
    /// </summary>
    public class DotIndicator : Container, IDotIndicator
    {
        private readonly List<ImageView> _dots = new();
        /// <summary>
        /// Holds the indices of disabled dots. It is not cleared when ItemCount is set, so disabled
        /// indices carry over to a rebuilt row.
        /// </summary>
        private readonly HashSet<int> _disabled = new();
        private int _itemCount;
        private int _currentIndex;

        public DotIndicator(Context context) : base(context) { }
        protected DotIndicator(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public DotIndicator(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public event EventHandler<int> CurrentIndexChanged;
        public IMvxAsyncCommand<int> CurrentIndexChange { get; set; }

        public string ImageResourceActive { get; set; }
        public string ImageResourceInActive { get; set; }
        public string ImageResourceDisabled { get; set; }
        public Color ColorActive { get; set; } = MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandPrimary;
        public Color ColorInActive { get; set; } = MileFen.Core.Resources.OpcoColors.SolneriaColors.UIGrey20;
        public Color ColorDisabled { get; set; } = MileFen.Core.Resources.OpcoColors.SolneriaColors.UIGrey10;
        public bool IsAlternative { get; set; }

        public int ItemCount
        {
            get => _itemCount;
            set
            {
                _itemCount = value;
                _dots.Clear();
                RemoveAllViews();
                for (var i = 0; i < value; i++)
                {
                    // Copies the loop variable so that each click handler keeps its own index.
                    // With ItemCount 3, the handlers call SelectIndex(0), SelectIndex(1) and
                    // SelectIndex(2), not all SelectIndex(3).
                    var index = i;
                    var dot = new ImageView(Context) { Clickable = true };
                    dot.Click += (s, e) => SelectIndex(index);
                    _dots.Add(dot);
                    AddView(dot);
                }
                // New dots have no image or tint until this first paint.
                UpdateDots();
            }
        }

        public int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                // The value is not checked against ItemCount. An index outside 0..ItemCount-1
                // leaves every dot inactive.
                _currentIndex = value;
                UpdateDots();
            }
        }

        public void ToggleDisabledStateAtIndex(int index)
        {
            // Remove returns false when the index was absent, so a single call flips the state: a
            // disabled dot becomes enabled and an enabled dot becomes disabled.
            if (!_disabled.Remove(index)) _disabled.Add(index);
            UpdateDots();
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
            Padding = 0;
            Spacing = 8;
        }

        private void SelectIndex(int index)
        {
            // Taps on a disabled dot, or on the dot that is already current, change nothing and
            // raise no events.
            if (_disabled.Contains(index) || index == _currentIndex) return;
            // CurrentIndex is set before notifying, so handlers read the new index. The async
            // command is started but not awaited.
            CurrentIndex = index;
            CurrentIndexChanged?.Invoke(this, index);
            CurrentIndexChange?.ExecuteAsync(index);
        }

        private void UpdateDots()
        {
            for (var i = 0; i < _dots.Count; i++)
            {
                var disabled = _disabled.Contains(i);
                _dots[i].ImageResource = disabled ? ImageResourceDisabled : i == _currentIndex ? ImageResourceActive : ImageResourceInActive;
                _dots[i].ImageTintColor = disabled ? ColorDisabled : i == _currentIndex ? ColorActive : ColorInActive;
                _dots[i].Activated = i == _currentIndex;
            }
        }
    }
}
