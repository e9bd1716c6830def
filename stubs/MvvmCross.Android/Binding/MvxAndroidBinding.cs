// Stands in for MvvmCross's Android binding (MvvmCross.Platforms.Android.Binding, .BindingContext, .Target, .Views):
// the Android binding context (inflates layouts through the holder's inflater), BindingInflate on binding-context
// owners, the Android target binding base, and the Android target bindings registered into the binding registry
// (Visibility/Visible/Hidden from bool or MvxVisibility, Checked two-way, Text two-way, Click/LongClick to commands).
// BindingInflate also creates the bindings that the layout XML declares (local:MvxBind="Text Name; Click GoCommand", any
// namespace prefix; MvxLang is ignored) on the inflated views, against the context's DataContext.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.UI;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public class MvxSimpleLayoutInflaterHolder : IMvxLayoutInflaterHolder
    {
        public MvxSimpleLayoutInflaterHolder(LayoutInflater inflater)
        {
            LayoutInflater = inflater;
        }

        public LayoutInflater LayoutInflater { get; }
    }

    /// <summary>The holder's inflater for one BindingInflate: notes each view whose layout element has an MvxBind attribute.</summary>
    public class MvxBindingLayoutInflater : LayoutInflater
    {
        public MvxBindingLayoutInflater(LayoutInflater original, Context newContext) : base(original, newContext)
        {
        }

        /// <summary>The views inflated so far with their MvxBind text, in document order.</summary>
        public List<KeyValuePair<View, string>> BoundViews { get; } = new List<KeyValuePair<View, string>>();

        protected override View CreateViewFromTag(View parent, string name, global::Android.Util.IAttributeSet attrs)
        {
            var view = base.CreateViewFromTag(parent, name, attrs);
            var text = attrs?.GetAttributeValue(null, "MvxBind");
            if (view != null && !string.IsNullOrWhiteSpace(text))
                BoundViews.Add(new KeyValuePair<View, string>(view, text));
            return view;
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxAndroidBindingContext : IMvxBindingContext, IMvxLayoutInflaterHolder
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    /// <summary>A binding context that also inflates layouts (with the holder's inflater, else one for its context).</summary>
    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null) : base(source)
        {
            Context = context;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public Context Context { get; set; }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        public LayoutInflater LayoutInflater
            => LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(Context ?? global::Android.AndroidHost.CurrentActivity ?? (Context)global::Android.AndroidHost.Application);

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
            => InflateAndBind(this, LayoutInflater, resourceId, viewGroup, attachToRoot);

        /// <summary>Inflates the layout and creates the bindings its MvxBind attributes declare on the binding context.</summary>
        public static View InflateAndBind(IMvxBindingContext bindingContext, LayoutInflater inflater, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var bindingInflater = new MvxBindingLayoutInflater(inflater, inflater.Context);
            var view = bindingInflater.Inflate(resourceId, viewGroup, attachToRoot);
            foreach (var pair in bindingInflater.BoundViews)
                bindingContext.AddBindings(pair.Key, pair.Value);
            return view;
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
            => BindingInflate(owner, resourceId, viewGroup, viewGroup != null);

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            if (owner.BindingContext is IMvxAndroidBindingContext android)
                return android.BindingInflate(resourceId, viewGroup, attachToRoot);
            Context context = (owner as Context) ?? (owner as AndroidX.Fragment.App.Fragment)?.Activity ?? viewGroup?.Context ?? global::Android.AndroidHost.CurrentActivity;
            if (owner.BindingContext != null)
                return MvxAndroidBindingContext.InflateAndBind(owner.BindingContext, LayoutInflater.From(context), resourceId, viewGroup, attachToRoot);
            return LayoutInflater.From(context).Inflate(resourceId, viewGroup, attachToRoot);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Target
{
    /// <summary>Base of the app's Android target bindings: the value type defaults to TargetType (object unless overridden).</summary>
    public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target)
        {
        }

        public virtual Type TargetType => typeof(object);

        public override Type TargetValueType => TargetType;
    }

    /// <summary>View visibility from MvxVisibility, ViewStates or a truthy value; "Hidden" inverts.</summary>
    public class MvxViewVisibilityTargetBinding : MvxAndroidTargetBinding
    {
        private readonly bool _invert;

        public MvxViewVisibilityTargetBinding(View view, bool invert = false) : base(view)
        {
            _invert = invert;
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override object MakeSafeValue(object value) => value;

        protected override void SetValueImpl(object target, object value)
        {
            ViewStates state;
            switch (value)
            {
                case ViewStates s:
                    state = s;
                    break;
                case MvxVisibility v:
                    state = v == MvxVisibility.Visible ? ViewStates.Visible : v == MvxVisibility.Hidden ? ViewStates.Invisible : ViewStates.Gone;
                    break;
                default:
                    state = value.ConvertToBoolean() ? ViewStates.Visible : ViewStates.Gone;
                    break;
            }
            if (_invert)
                state = state == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
            ((View)target).Visibility = state;
        }
    }

    /// <summary>CompoundButton.Checked, reporting user changes back.</summary>
    public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding
    {
        private bool _subscribed;

        public MvxCompoundButtonCheckedTargetBinding(CompoundButton view) : base(view)
        {
        }

        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            var button = (CompoundButton)target;
            var isChecked = (bool)value;
            if (button.Checked != isChecked)
                button.Checked = isChecked;
        }

        public override void SubscribeToEvents()
        {
            if (_subscribed || !(Target is CompoundButton button))
                return;
            _subscribed = true;
            button.CheckedChange += OnCheckedChange;
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) => FireValueChanged(e.IsChecked);

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _subscribed && Target is CompoundButton button)
                button.CheckedChange -= OnCheckedChange;
            _subscribed = false;
            base.Dispose(isDisposing);
        }
    }

    /// <summary>TextView.Text (two-way: typed text goes back to the source).</summary>
    public class MvxTextViewTextTargetBinding : MvxAndroidTargetBinding
    {
        private bool _subscribed;

        public MvxTextViewTextTargetBinding(TextView view) : base(view)
        {
        }

        public override Type TargetType => typeof(string);

        public override MvxBindingMode DefaultMode => Target is EditText ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            var view = (TextView)target;
            var text = (string)value ?? string.Empty;
            if (view.Text != text)
                view.Text = text;
        }

        public override void SubscribeToEvents()
        {
            if (_subscribed || !(Target is TextView view))
                return;
            _subscribed = true;
            view.AfterTextChanged += OnAfterTextChanged;
        }

        private void OnAfterTextChanged(object sender, EventArgs e)
        {
            if (Target is TextView view)
                FireValueChanged(view.Text);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _subscribed && Target is TextView view)
                view.AfterTextChanged -= OnAfterTextChanged;
            _subscribed = false;
            base.Dispose(isDisposing);
        }
    }

    /// <summary>View.Click / View.LongClick → command (run when it can execute).</summary>
    public class MvxViewClickTargetBinding : MvxAndroidTargetBinding
    {
        private readonly bool _longClick;
        private ICommand _command;

        public MvxViewClickTargetBinding(View view, bool longClick = false) : base(view)
        {
            _longClick = longClick;
            if (longClick)
                view.LongClick += OnLongClick;
            else
                view.Click += OnClick;
        }

        public override Type TargetType => typeof(ICommand);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        /// <summary>
        /// Only stores the command. Unlike MvvmCross's click binding, it does not set the view's
        /// Enabled state from CanExecute and does not watch CanExecuteChanged. CanExecute is
        /// checked only when the view is clicked, so a view whose command cannot run stays enabled.
        /// </summary>
        protected override void SetValueImpl(object target, object value) => _command = value as ICommand;

        private void OnClick(object sender, EventArgs e) => Execute();

        private void OnLongClick(object sender, View.LongClickEventArgs e)
        {
            e.Handled = _command != null;
            Execute();
        }

        private void Execute()
        {
            var command = _command;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target is View view)
            {
                if (_longClick)
                    view.LongClick -= OnLongClick;
                else
                    view.Click -= OnClick;
            }
            base.Dispose(isDisposing);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding
{
    /// <summary>Registers the Android target bindings (called from MvxAndroidSetup.FillTargetFactories).</summary>
    public static class MvxAndroidBindingBuilder
    {
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<View>("Visibility", view => Own(view, "Visibility", typeof(View)) ? new MvxViewVisibilityTargetBinding(view) : null);
            registry.RegisterCustomBindingFactory<View>("Visible", view => Own(view, "Visible", null) ? new MvxViewVisibilityTargetBinding(view) : null);
            registry.RegisterCustomBindingFactory<View>("Hidden", view => Own(view, "Hidden", null) ? new MvxViewVisibilityTargetBinding(view, invert: true) : null);
            registry.RegisterCustomBindingFactory<View>("Click", view => Own(view, "Click", null) ? new MvxViewClickTargetBinding(view) : null);
            registry.RegisterCustomBindingFactory<View>("LongClick", view => Own(view, "LongClick", null) ? new MvxViewClickTargetBinding(view, longClick: true) : null);
            registry.RegisterCustomBindingFactory<CompoundButton>("Checked", view => Own(view, "Checked", typeof(CompoundButton)) ? new MvxCompoundButtonCheckedTargetBinding(view) : null);
            registry.RegisterCustomBindingFactory<TextView>("Text", view => Own(view, "Text", typeof(TextView)) ? new MvxTextViewTextTargetBinding(view) : null);
        }

        /// <summary>
        /// True when the view's own member of that name is the platform one (declared by <paramref name="declaringType"/>,
        /// or, with null, no property of that name exists): a custom view's own member of the same name keeps its reflection binding.
        /// </summary>
        private static bool Own(View view, string name, Type declaringType)
        {
            for (var t = view.GetType(); t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return declaringType != null && (property.DeclaringType == declaringType || property.GetMethod?.GetBaseDefinition().DeclaringType == declaringType);
                if (declaringType == null && t.GetEvent(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) is EventInfo e && t != typeof(View))
                    return false;
            }
            return declaringType == null;
        }
    }
}
