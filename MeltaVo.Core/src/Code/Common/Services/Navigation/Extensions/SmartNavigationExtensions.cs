/*
 * Navigation helpers that add keys to MvvmCross presentation bundles, look up class attributes on
 * view models or their types, and build tab bar parameters from ParentViewModelAttribute.
 */
using System;
using System.Reflection;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Factories;



namespace MeltaVo.Core.Code.Common.Services.Navigation.Extensions
{
    public static class SmartNavigationExtensions
    {
        /// <summary>
        /// Throws for a null bundle or an empty key. The key is added with an empty value only when
        /// absent, so duplicates are ignored, and a bundle with null Data comes back unchanged. The
        /// same bundle is returned for chaining.
        /// </summary>
        public static IMvxBundle AddKeyToPresentationBundle(this IMvxBundle presentationBundle, string keyToAdd)
        {
            if (string.IsNullOrEmpty(keyToAdd) || presentationBundle == null) {
                throw new NullReferenceException();
            }

            if (presentationBundle.Data != null && !presentationBundle.Data.ContainsKey(keyToAdd)) {
                presentationBundle.Data.Add(keyToAdd, string.Empty);
            }
            
            return presentationBundle;
        }

        /// <summary>
        /// A null view model gives null instead of throwing.
        /// </summary>
        public static Attribute GetAttributeIfExists(this IMvxViewModel viewModel, Type attributeType)
        {
            return viewModel?.GetType()?.GetTypeInfo()?.GetCustomAttribute(attributeType);
        }

        public static Attribute GetAttributeIfExists(this Type typeViewModel, Type attributeType)
        {
            // Null inputs give null or false in these helpers rather than an exception.
            if (typeViewModel == null || attributeType == null) {
                return null;
            }
            return typeViewModel?.GetTypeInfo()?.GetCustomAttribute(attributeType);
        }

        public static bool ContainsAttribute(this Type typeViewModel, Type attributeType)
        {
            if (typeViewModel == null || attributeType == null) {
                return false;
            }
            return typeViewModel.IsDefined(attributeType);
        }

        /// <summary>
        /// Needs both optional types on the attribute, and the parameter type must have a public
        /// parameterless constructor. Only strict subclasses of TabBarNavigationParameters pass
        /// IsSubclassOf; that base type itself yields null. The created object's Type is set to the
        /// sub-view-model type.
        /// </summary>
        public static object GetTabBarNavigationParameter(this ParentViewModelAttribute attribute)
        {
            if (attribute.ParentTabBarSubViewModelType != null && attribute.TabBarNavigationParameterType != null)
            {
                object param = Activator.CreateInstance(attribute.TabBarNavigationParameterType);

                if (param != null && param.GetType().IsSubclassOf(typeof(TabBarNavigationParameters))) {
                    ((TabBarNavigationParameters)param).Type = attribute.ParentTabBarSubViewModelType;
                    return param;
                }
            }

            return null;
        }
    }
}
