/*
 * Enumerates support states with implicit values 0 (Appearing) to 9 (Error), none with Display
 * attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportState
    {
        Appearing,
        
        Waiting,
        
        Disappearing,
        
        Hidden,
        
        Normal,
        
        Typing,
        
        UpdatingCorrect,

        UpdatingIncorrect,

        Finished,

        Error,
        /// <summary>
        /// Updating and Updated are aliases holding the values 6 and 7 of UpdatingCorrect and
        /// UpdatingIncorrect, so comparisons cannot tell either pair apart.
        /// </summary>
        Updating = UpdatingCorrect,
        Updated = UpdatingIncorrect
    }
}
