using System;
using System.Linq;

namespace MeltaVo.Droid.Source.Controls.DrawableFactory
{
    /// <summary>
    /// Finds the drawable factory a styled control names, by class name with or without the
    /// "DrawableFactory" suffix (e.g. "DaldarenGroep" or "TaldeVexDrawableFactory"); an unknown or
    /// empty name gives null.
    /// </summary>
    public static class DrawableFactoryResolver
    {
        public static IDrawableFactory ResolveDrawableFactory(string factoryName)
        {
            if (string.IsNullOrWhiteSpace(factoryName))
                return null;
            var type = typeof(DrawableFactoryResolver).Assembly.GetTypes().FirstOrDefault(t =>
                typeof(IDrawableFactory).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface &&
                (string.Equals(t.Name, factoryName, StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(t.Name, factoryName + "DrawableFactory", StringComparison.OrdinalIgnoreCase)));
            return type == null ? null : (IDrawableFactory)Activator.CreateInstance(type);
        }
    }
}
