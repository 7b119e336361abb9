using System;
using UnityEngine;

namespace peldador.Utils.Animations
{
    /// <summary>
    /// Moves the target GameObjects through the key positions at the key times, straight from one to the
    /// next. With relative, the key positions are offsets from the start position.
    /// </summary>
    public class GameobjectPositionAnimation : AbstractCodeAnimation
    {
        private readonly float[] m_KeyTimes;
        private readonly Vector3[] m_KeyValues;

        public GameobjectPositionAnimation(float[] keyTimes, ValueType[] keyValues, ValueType start, bool relative)
        {
            m_KeyTimes = keyTimes;
            m_KeyValues = new Vector3[keyValues.Length];

            for (int i = 0; i < keyValues.Length; i++)
                m_KeyValues[i] = relative ? (Vector3)start + (Vector3)keyValues[i] : (Vector3)keyValues[i];
        }

        protected override float Duration
        {
            get { return m_KeyTimes[m_KeyTimes.Length - 1]; }
        }

        protected override void Apply()
        {
            int key = 0;
            while (key < m_KeyTimes.Length - 2 && Elapsed > m_KeyTimes[key + 1])
                key++;

            Vector3 position = m_KeyValues[key];
            if (m_KeyTimes.Length > 1)
            {
                float span = m_KeyTimes[key + 1] - m_KeyTimes[key];
                float t = span > 0f ? (Elapsed - m_KeyTimes[key]) / span : 1f;
                position = Vector3.Lerp(m_KeyValues[key], m_KeyValues[key + 1], t);
            }

            foreach (object target in Targets)
                ((GameObject)target).transform.position = position;
        }
    }
}
