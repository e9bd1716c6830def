using System;

namespace MeltaVo.Core.Factories
{

    /// <summary>
    /// Base type for navigation parameters. It carries no data.
    /// </summary>
    public class NavigationParameters
    {

        
        public NavigationParameters()
        {

        }
    }

    /// <summary>
    /// For starting other activites, navigation requests must contain information
    /// about the activity type.
    /// </summary>
    public class TabBarNavigationParameters : NavigationParameters
    {

        /// <summary>
        /// The type of the activity to start.
        /// </summary>
        public Type Type { get; set; }

        public TabBarNavigationParameters()
        {

        }
    }
}
