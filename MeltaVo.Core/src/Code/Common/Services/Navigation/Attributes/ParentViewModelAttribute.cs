/*
 * Class attribute naming a parent view model type and, optionally, a tab bar sub-view-model type
 * and a navigation parameter type. GetTabBarNavigationParameter builds a parameter object only
 * when both optional types are given.
 */
using System;


namespace MeltaVo.Core.Code.Common.Services.Navigation.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ParentViewModelAttribute : Attribute
    {
        public Type ParentViewModelType { get; private set; }

        public Type ParentTabBarSubViewModelType { get; private set; }

        public Type TabBarNavigationParameterType { get; private set; }

        public ParentViewModelAttribute(Type parentViewModelType, Type parentTabBarSubViewModelType = null, Type tabBarNavigationParameterType = null)
        {
            ParentViewModelType = parentViewModelType;
            ParentTabBarSubViewModelType = parentTabBarSubViewModelType;
            TabBarNavigationParameterType = tabBarNavigationParameterType;
        }
    }
}
