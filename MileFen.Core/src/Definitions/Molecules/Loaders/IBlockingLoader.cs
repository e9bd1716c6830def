/*
 * Describes a disposable blocking loader: an active flag, its animation view, overlay color,
 * animation resource, speed and size, show and hide durations, and whether showing hides the
 * keyboard.
 */
using System;
using System.Drawing;
using MileFen.Core.Definitions.Atoms.AnimationView;

namespace MileFen.Core.Definitions.Molecules.Loaders;

public interface IBlockingLoader: IDisposable
{
    bool Active { get; set; }
    IAnimationView AnimationView { get; }
    
    Color OverlayColor { get; set; }
    string AnimationResource { get; set; }
    float AnimationSpeed { get; set; }
    int AnimationWidth { get; set; }
    int AnimationHeight { get; set; }
    long ShowAnimationDuration { get; set; }
    long HideAnimationDuration { get; set; }
    bool HideKeyBoardOnShow { get; set; }
}
