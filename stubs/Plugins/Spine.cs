/*
 * Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton components keep their data asset
 * and an animation state with one queue a track. Every animation lasts one second; at its end
 * Complete fires (every loop of a looping one) and the next queued animation starts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal bool loop;
        internal float time;

        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly Dictionary<int, TrackEntry> _current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, Queue<TrackEntry>> _queued = new Dictionary<int, Queue<TrackEntry>>();

        /// <summary>Length of every animation, in seconds.</summary>
        private const float Duration = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { loop = loop };
            _current[trackIndex] = entry;
            Queue(trackIndex).Clear();
            return entry;
        }

        /// <summary>
        /// The delay argument is ignored here, unlike Spine, which uses it to time when a queued
        /// entry starts.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { loop = loop };
            if (_current.ContainsKey(trackIndex))
            {
                Queue(trackIndex).Enqueue(entry);
            }
            else
            {
                _current[trackIndex] = entry;
            }
            return entry;
        }

        internal void Update(float deltaTime)
        {
            foreach (var track in new List<int>(_current.Keys))
            {
                var entry = _current[track];
                if (!entry.loop && entry.time >= Duration)
                {
                    if (Queue(track).Count > 0)
                    {
                        _current[track] = Queue(track).Dequeue();
                    }
                    continue;
                }
                entry.time += deltaTime;
                if (entry.time < Duration)
                {
                    continue;
                }
                entry.OnComplete();
                if (_current[track] != entry)
                {
                    continue;
                }
                if (Queue(track).Count > 0)
                {
                    _current[track] = Queue(track).Dequeue();
                }
                else if (entry.loop)
                {
                    entry.time -= Duration;
                }
            }
        }

        private Queue<TrackEntry> Queue(int track)
        {
            if (!_queued.TryGetValue(track, out var queue))
            {
                _queued[track] = queue = new Queue<TrackEntry>();
            }
            return queue;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        public AnimationState state { get; private set; }

        /// <summary>
        /// This only makes a fresh AnimationState. Unlike Spine, no skeleton is built from
        /// skeletonDataAsset, which nothing here reads.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (overwrite || state == null)
            {
                state = new AnimationState();
            }
        }

        private void Update()
        {
            state?.Update(Host.FrameLength);
        }
    }

    public class SkeletonGraphic : SkeletonAnimation
    {
    }
}
