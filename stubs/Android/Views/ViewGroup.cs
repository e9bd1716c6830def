// Stands in for Mono.Android's Android.Views.ViewGroup and its LayoutParams: children kept in order, attach/detach
// propagated, FindViewById searching the tree, touch dispatch to children, a plain measure/layout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent, IViewManager
    {
        readonly List<View> _children = new List<View>();
        bool _disallowIntercept;

        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal IReadOnlyList<View> Children => _children;
        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);
        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;
        public Android.Animation.LayoutTransition LayoutTransition { get; set; }
        public bool ClipChildren { get; private set; } = true;
        public bool ClipToPadding { get; private set; } = true;
        public void SetClipChildren(bool clipChildren) => ClipChildren = clipChildren;
        public void SetClipToPadding(bool clipToPadding) => ClipToPadding = clipToPadding;
        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            AddView(child, index, lp);
        }
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null) throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            if (child._parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (@params != null && !CheckLayoutParams(@params)) @params = GenerateLayoutParams(@params);
            child.LayoutParameters = @params;
            // An index above the child count appends the child here, whereas Android throws
            // IndexOutOfBoundsException; a negative index appends in both.
            if (index < 0 || index > _children.Count) _children.Add(child); else _children.Insert(index, child);
            child._parent = this;
            OnViewAdded(child);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
            if (_attached) child.DispatchAttached();
            RequestLayout();
        }

        public virtual void RemoveView(View view)
        {
            var i = _children.IndexOf(view);
            if (i >= 0) RemoveViewAt(i);
        }
        public virtual void RemoveViewAt(int index)
        {
            var child = _children[index];
            if (child.FindFocus() != null) child.FindFocus().ClearFocus();
            _children.RemoveAt(index);
            if (_attached) child.DispatchDetached();
            child._parent = null;
            OnViewRemoved(child);
            ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, child));
            RequestLayout();
        }
        public virtual void RemoveAllViews() { while (_children.Count > 0) RemoveViewAt(_children.Count - 1); }
        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }
        public virtual void BringChildToFront(View child)
        {
            if (_children.Remove(child)) { _children.Add(child); RequestLayout(); }
        }

        internal override View FindViewTraversal(int id)
        {
            if (id == NoId) return null;
            if (Id == id || AndroidHost.Resources.SameResource(Id, id)) return this;
            foreach (var c in _children.ToList())
            {
                var v = c.FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            if (tag != null && Equals(tag, Tag)) return this;
            foreach (var c in _children.ToList())
            {
                var v = c.FindViewWithTagTraversal(tag);
                if (v != null) return v;
            }
            return null;
        }

        public override View FindFocus()
        {
            if (base.FindFocus() != null) return this;
            foreach (var c in _children) { var f = c.FindFocus(); if (f != null) return f; }
            return null;
        }

        public override void ClearFocus()
        {
            base.ClearFocus();
            foreach (var c in _children.ToList()) c.ClearFocus();
        }

        public override bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            // BeforeDescendants and AfterDescendants are treated alike here: a focusable group
            // asks only for its own focus and never tries its children. Android tries descendants
            // first under AfterDescendants, and under BeforeDescendants it falls back to them when
            // the group itself refuses.
            if (DescendantFocusability == DescendantFocusability.BlockDescendants || !IsFocusable)
            {
                if (DescendantFocusability != DescendantFocusability.BlockDescendants)
                    foreach (var c in _children) if (c.IsFocusable && c.RequestFocus(direction, previouslyFocusedRect)) return true;
                return IsFocusable && base.RequestFocus(direction, previouslyFocusedRect);
            }
            return base.RequestFocus(direction, previouslyFocusedRect);
        }

        // ---- touch ----
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            _disallowIntercept = disallowIntercept;
            _parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // The disallow flag stays set until a caller clears it, unlike Android, which resets
            // it on every ACTION_DOWN.
            if (!(_disallowIntercept) && OnInterceptTouchEvent(e)) return base.DispatchTouchEvent(e);
            // Every event is hit-tested against child bounds anew, so a Move or Up outside the
            // child that took the Down goes elsewhere; Android sends the rest of a gesture to the
            // child that handled the Down.
            for (int i = _children.Count - 1; i >= 0; i--)
            {
                var c = _children[i];
                if (c.Visibility != ViewStates.Visible) continue;
                if (e.GetX() >= c.Left && e.GetX() < c.Right && e.GetY() >= c.Top && e.GetY() < c.Bottom)
                {
                    var local = MotionEvent.Obtain(e.DownTime, e.EventTime, e.Action, e.GetX() - c.Left + ScrollX, e.GetY() - c.Top + ScrollY, e.MetaState);
                    if (c.DispatchTouchEvent(local)) return true;
                }
            }
            return base.DispatchTouchEvent(e);
        }

        public virtual bool RequestChildRectangleOnScreen(View child, Rect rectangle, bool immediate) => false;

        // ---- layout params ----
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(Context, attrs);
        /// <summary>
        /// These generators give MarginLayoutParams, and params that fail the check are copied into
        /// one. Android's base ViewGroup returns the given params as they are, and otherwise builds
        /// plain LayoutParams: WRAP_CONTENT by WRAP_CONTENT by default, or the width and height
        /// attributes when inflating.
        /// </summary>
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p is MarginLayoutParams m ? new MarginLayoutParams(m) : new MarginLayoutParams(p);
        protected virtual LayoutParams GenerateDefaultLayoutParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        protected virtual bool CheckLayoutParams(LayoutParams p) => p != null;

        // ---- measure / layout ----
        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            var specMode = MeasureSpec.GetMode(spec);
            var size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            if (childDimension >= 0) return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            if (childDimension == LayoutParams.MatchParent)
                return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
            return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
        }

        protected virtual void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
        {
            var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            var m = lp as MarginLayoutParams;
            child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + (m?.LeftMargin ?? 0) + (m?.RightMargin ?? 0) + widthUsed, lp.Width),
                          GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + (m?.TopMargin ?? 0) + (m?.BottomMargin ?? 0) + heightUsed, lp.Height));
        }

        /// <summary>Plain measure: children stacked (vertical) unless the group says otherwise; the group wraps them.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Android's ViewGroup keeps View's onMeasure, which sizes the group from its minimum
            // and the spec without measuring children. Here every child that isn't Gone is
            // measured, and the group wraps them, stacked or overlaid.
            int w = 0, h = 0;
            bool horizontal = StacksHorizontally;
            foreach (var c in _children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                MeasureChildWithMargins(c, widthMeasureSpec, 0, heightMeasureSpec, 0);
                var m = c.LayoutParameters as MarginLayoutParams;
                int cw = c.MeasuredWidth + (m?.LeftMargin ?? 0) + (m?.RightMargin ?? 0);
                int ch = c.MeasuredHeight + (m?.TopMargin ?? 0) + (m?.BottomMargin ?? 0);
                if (StacksChildren) { if (horizontal) { w += cw; h = Math.Max(h, ch); } else { h += ch; w = Math.Max(w, cw); } }
                else { w = Math.Max(w, cw); h = Math.Max(h, ch); }
            }
            SetMeasuredDimension(GetDefaultSize(Math.Max(SuggestedMinimumWidth, w + PaddingLeft + PaddingRight), widthMeasureSpec),
                                 GetDefaultSize(Math.Max(SuggestedMinimumHeight, h + PaddingTop + PaddingBottom), heightMeasureSpec));
        }

        internal virtual bool StacksChildren => false;
        internal virtual bool StacksHorizontally => false;

        /// <summary>Plain layout used by the stand-in's own groups: children stacked or overlaid from the top-left.</summary>
        internal void LayoutChildrenPlain()
        {
            int x = PaddingLeft, y = PaddingTop;
            foreach (var c in _children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var m = c.LayoutParameters as MarginLayoutParams;
                int cl = x + (m?.LeftMargin ?? 0), ct = y + (m?.TopMargin ?? 0);
                c.Layout(cl, ct, cl + c.MeasuredWidth, ct + c.MeasuredHeight);
                if (StacksChildren)
                {
                    if (StacksHorizontally) x = cl + c.MeasuredWidth + (m?.RightMargin ?? 0);
                    else y = ct + c.MeasuredHeight + (m?.BottomMargin ?? 0);
                }
            }
        }

        public class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child) { Parent = parent; Child = child; }
            public View Parent { get; } public View Child { get; }
        }
        public class ChildViewRemovedEventArgs : EventArgs
        {
            public ChildViewRemovedEventArgs(View parent, View child) { Parent = parent; Child = child; }
            public View Parent { get; } public View Child { get; }
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                Width = Dim(attrs, "layout_width", WrapContent);
                Height = Dim(attrs, "layout_height", WrapContent);
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public int Width { get; set; }
            public int Height { get; set; }

            internal static string Attr(IAttributeSet attrs, string name) =>
                attrs == null ? null : AndroidHost.Resources.Resolve(attrs is XmlAttributeSet x ? x.Android(name) : attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, name));

            internal static int Dim(IAttributeSet attrs, string name, int def)
            {
                var v = Attr(attrs, name);
                if (v == null) return def;
                if (v == "match_parent" || v == "fill_parent") return MatchParent;
                if (v == "wrap_content") return WrapContent;
                return ResourceTable.TryParseDimension(v, out var px) ? (int)px : def;
            }

            internal static GravityFlags ParseGravity(string v)
            {
                if (string.IsNullOrEmpty(v)) return GravityFlags.NoGravity;
                GravityFlags g = 0;
                foreach (var part in v.Split('|'))
                {
                    switch (part.Trim())
                    {
                        case "top": g |= GravityFlags.Top; break;
                        case "bottom": g |= GravityFlags.Bottom; break;
                        case "left": g |= GravityFlags.Left; break;
                        case "right": g |= GravityFlags.Right; break;
                        case "start": g |= GravityFlags.Start; break;
                        case "end": g |= GravityFlags.End; break;
                        case "center": g |= GravityFlags.Center; break;
                        case "center_vertical": g |= GravityFlags.CenterVertical; break;
                        case "center_horizontal": g |= GravityFlags.CenterHorizontal; break;
                        case "fill": g |= GravityFlags.Fill; break;
                        case "fill_vertical": g |= GravityFlags.FillVertical; break;
                        case "fill_horizontal": g |= GravityFlags.FillHorizontal; break;
                    }
                }
                return g;
            }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public MarginLayoutParams(MarginLayoutParams source) : base(source) { SetMargins(source.LeftMargin, source.TopMargin, source.RightMargin, source.BottomMargin); }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                int m = Dim(attrs, "layout_margin", 0);
                int mh = Dim(attrs, "layout_marginHorizontal", m), mv = Dim(attrs, "layout_marginVertical", m);
                LeftMargin = Dim(attrs, "layout_marginLeft", Dim(attrs, "layout_marginStart", mh));
                RightMargin = Dim(attrs, "layout_marginRight", Dim(attrs, "layout_marginEnd", mh));
                TopMargin = Dim(attrs, "layout_marginTop", mv);
                BottomMargin = Dim(attrs, "layout_marginBottom", mv);
            }
            protected MarginLayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            /// <summary>
            /// Start and end alias left and right here, so right-to-left layout direction is
            /// ignored; Android keeps start and end margins apart and resolves them by layout
            /// direction.
            /// </summary>
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }
}
