/*
 * Hands a modal two async callbacks, one closing its parent and one advancing.
 */
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop
{
    public class SettingsGoStopOneModalNavigationParameter
    {
        public Func<Task> CloseParent { get; set; }
        public Func<Task> NextStep { get; set; }
    }
}
