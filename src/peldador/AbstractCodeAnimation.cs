using System;

namespace peldador.Utils.Animations
{
    /// <summary>
    /// An animation run from code on some target objects; AnimationEnded is raised once it is over.
    /// </summary>
    public abstract class AbstractCodeAnimation
    {
        public class AnimationEndedEventArgs : EventArgs
        {
        }

        public event EventHandler<AnimationEndedEventArgs> AnimationEnded;

        protected object[] Targets;
        protected float Elapsed;
        private float m_Speed;

        public void Begin(object[] targets, float speed)
        {
            Targets = targets;
            m_Speed = speed;
            Elapsed = 0f;
            Apply();
        }

        /// <summary>
        /// Moves the animation on by deltaTime; true once it has ended.
        /// </summary>
        public bool Step(float deltaTime)
        {
            Elapsed = Math.Min(Elapsed + deltaTime * m_Speed, Duration);
            Apply();

            if (Elapsed < Duration)
                return false;

            if (AnimationEnded != null)
                AnimationEnded(this, new AnimationEndedEventArgs());
            return true;
        }

        public bool SharesTargetWith(object[] targets)
        {
            return Array.Exists(Targets, t => Array.IndexOf(targets, t) >= 0);
        }

        protected abstract float Duration { get; }

        /// <summary>
        /// Sets the targets to the value of the current time.
        /// </summary>
        protected abstract void Apply();
    }
}
