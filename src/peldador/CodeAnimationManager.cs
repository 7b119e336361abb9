using System.Collections.Generic;
using UnityEngine;
using peldador.Utils.Animations;

namespace peldador.Utils
{
    /// <summary>
    /// Runs the code animations frame by frame; Initialize makes the manager, which survives scene loads.
    /// </summary>
    public class CodeAnimationManager : MonoBehaviour
    {
        public static CodeAnimationManager Instance { get; private set; }

        private readonly List<AbstractCodeAnimation> m_Running = new List<AbstractCodeAnimation>();

        public static void Initialize()
        {
            if (Instance == null)
            {
                Instance = new GameObject("Code Animation Manager").AddComponent<CodeAnimationManager>();
                DontDestroyOnLoad(Instance.gameObject);
            }
        }

        /// <summary>
        /// With replace, animations already running on one of the targets stop first.
        /// </summary>
        public void ActivateAnimation(AbstractCodeAnimation animation, object[] targets, bool replace, float speed)
        {
            if (replace)
                m_Running.RemoveAll(a => a.SharesTargetWith(targets));

            animation.Begin(targets, speed);
            m_Running.Add(animation);
        }

        private void Update()
        {
            foreach (AbstractCodeAnimation animation in m_Running.ToArray())
            {
                if (animation.Step(Time.deltaTime))
                    m_Running.Remove(animation);
            }
        }
    }
}
