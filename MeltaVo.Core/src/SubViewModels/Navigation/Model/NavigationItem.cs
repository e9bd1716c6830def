/*
 * Abstract base holding the name, click command and enabled flag shared by every navigation entry;
 * these are set only through the constructors and are read-only outside the class.
 */
using MvvmCross.Commands;

namespace MeltaVo.Core.SubViewModels.Navigation.Model
{
    public abstract class NavigationItem
    {
        protected NavigationItem(string name, IMvxCommand clickCommand) : this(name, clickCommand, true){ }
        protected NavigationItem(string name, IMvxCommand clickCommand, bool enabled)
        {
            Name = name;
            ClickCommand = clickCommand;
            ItemEnabled = enabled;
        }

        /// <summary>
        /// Only this overload sets InfoParam; the other two leave it null.
        /// </summary>
        protected NavigationItem(string name, IMvxCommand clickCommand, bool enabled, string param)
        {
            Name = name;
            ClickCommand = clickCommand;
            ItemEnabled = enabled;
            InfoParam = param;
        }

        public string Name { get; private set; }
        public IMvxCommand ClickCommand { get; private set; }
        public bool ItemEnabled { get; private set; }
        public string InfoParam { get; private set; }
    }
}
