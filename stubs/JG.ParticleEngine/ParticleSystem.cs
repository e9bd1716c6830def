// Stands in for JG.ParticleEngine (ParticleSystem): a decoration that animates drawables over a view. Nothing is
// drawn here; the settings are kept and emitting only records what was asked.
using Android.Views;

namespace JG.ParticleEngine
{
    /// <summary>
    /// The constructor and both chained setters only store their arguments; EmitWithGravity ignores
    /// all of its arguments and only sets IsEmitting, so no particles are produced and nothing
    /// resets the flag.
    /// </summary>
    public class ParticleSystem : Java.Lang.Object
    {
        public ParticleSystem(ViewGroup parentView, int maxParticles, int drawableResId, long timeToLive)
        {
            ParentView = parentView;
            MaxParticles = maxParticles;
            DrawableResId = drawableResId;
            TimeToLive = timeToLive;
        }

        public ViewGroup ParentView { get; }
        public int MaxParticles { get; }
        public int DrawableResId { get; }
        public long TimeToLive { get; }
        public (float MinX, float MaxX, float MinY, float MaxY) SpeedRange { get; private set; }
        public (float Min, float Max) ScaleRange { get; private set; }
        public bool IsEmitting { get; private set; }

        public ParticleSystem SetSpeedByComponentsRange(float speedMinX, float speedMaxX, float speedMinY, float speedMaxY)
        {
            SpeedRange = (speedMinX, speedMaxX, speedMinY, speedMaxY);
            return this;
        }

        public ParticleSystem SetScaleRange(float minScale, float maxScale)
        {
            ScaleRange = (minScale, maxScale);
            return this;
        }

        public void EmitWithGravity(View emitter, GravityFlags gravity, int particlesPerSecond, int emittingTime)
        {
            IsEmitting = true;
        }
    }
}
