/*
 * Declares a view's animation settings: resource, playback state, speed, looping and a start and
 * end frame offset, plus a read-only FrameCount.
 */
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Atoms.AnimationView
{
    public interface IAnimationView : IView
    {
        string AnimationResource { get; set; }
        AnimationViewState State { get; set; }
        float Speed { get; set; }
        bool Loop { get; set; }
        int FrameOffsetStart { get; set; }
        int FrameOffsetEnd { get; set; }

        int FrameCount { get; }
    }
}
