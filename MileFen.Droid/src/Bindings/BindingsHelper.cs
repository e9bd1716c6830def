using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MileFen.Core.Colors;
using MileFen.Droid.Source.Molecules.Headers;
using SyveNix.Bindings;

namespace MileFen.Droid.Bindings
{
    /// <summary>
    /// Registers the design system's custom target bindings and value converters with the app's
    /// MvvmCross setup.
    /// </summary>
    public static class BindingsHelper
    {
        public static void RegisterBindings(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<BaseHeader>(HeaderBackgroundMvxTargetBinding.BindingName, header => new HeaderBackgroundMvxTargetBinding(header));
        }

        public static void RegisterLanvevexValueConverters(IMvxValueConverterRegistry registry)
        {
            registry.AddOrOverwrite(RgnColorValueConverter.Name, new RgnColorValueConverter());
        }
    }

    /// <summary>
    /// Turns a System.Drawing colour of a view model into the RgnColor that the design system's
    /// BackgroundColor properties take.
    /// </summary>
    public class RgnColorValueConverter : MvxValueConverter<Color, RgnColor>
    {
        public const string Name = "RgnColor";

        protected override RgnColor Convert(Color value, Type targetType, object parameter, CultureInfo culture) => value;

        protected override Color ConvertBack(RgnColor value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}
