/*
 * Carries a target view model type through the MvvmCross messenger, along with the sender, so a
 * tab bar can navigate.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Vacancies.VacanciesTabBar
{
    public class VacanciesTabBarNavigateMessage : MvxMessage
    {
        public Type NavigateToType { get; private set; }

        public VacanciesTabBarNavigateMessage(object sender, Type navigateToType) : base(sender)
        {
            NavigateToType = navigateToType;
        }
    }
}
