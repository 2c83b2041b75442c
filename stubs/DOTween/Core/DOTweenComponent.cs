// Stand-in for DOTween's hidden "[DOTween]" object (DG.Tweening.Core.DOTweenComponent): a
// MonoBehaviour, kept across scene loads, whose Update advances every live root tween by
// Time.deltaTime. A tween created during a frame starts moving on the next one.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent _instance;
        private readonly List<Tween> _tweens = new List<Tween>();

        /// <summary>The driver; made on first use and made again if it was destroyed (Unity's null rule).</summary>
        internal static DOTweenComponent Instance
        {
            get
            {
                Ensure();
                return _instance;
            }
        }

        internal static void Ensure()
        {
            if (_instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DOTweenComponent>();
            }
        }

        internal void AddTween(Tween t)
        {
            _tweens.Add(t);
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            int frame = Time.frameCount;
            foreach (var t in _tweens.ToArray())
            {
                if (t.sequenceParent == null && t.createdFrame < frame)
                {
                    t.Advance(dt);
                }
            }
            _tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }
    }
}
