// Stand-in for the DragonBones Unity runtime: a plain stand-in, the skeleton renderer is not rebuilt. An
// armature plays named clips: playTimes > 0 completes after a fixed stand-in length per play and sends
// COMPLETE to its listeners; playTimes <= 0 loops; a new Play replaces the clip before it, whose COMPLETE
// then never comes.
using System;
using System.Collections.Generic;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string COMPLETE = "complete";
        public AnimationState animationState;
    }

    public class AnimationState
    {
        public string name;
    }

    public class Animation
    {
        /// <summary>The stand-in length of one play of any clip, in seconds.</summary>
        internal const float ClipLength = 1f;
        internal AnimationState state;
        internal int playTimes;
        internal float time;

        public string lastAnimationName => state?.name;

        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            state = new AnimationState { name = animationName };
            this.playTimes = playTimes;
            time = 0;
            return state;
        }
    }

    public class UnityArmatureComponent : UnityEngine.MonoBehaviour
    {
        [NonSerialized] public Animation animation = new Animation();
        public int sortingOrder;
        [NonSerialized] private Dictionary<string, ListenerDelegate<EventObject>> _listeners = new Dictionary<string, ListenerDelegate<EventObject>>();

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            _listeners.TryGetValue(type, out ListenerDelegate<EventObject> all);
            _listeners[type] = all + listener;
        }

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (_listeners.TryGetValue(type, out ListenerDelegate<EventObject> all))
                _listeners[type] = all - listener;
        }

        private void Update()
        {
            if (animation.state == null || animation.playTimes <= 0)
                return;
            animation.time += UnityEngine.Time.deltaTime;
            if (animation.time >= Animation.ClipLength * animation.playTimes - 1e-4f)
            {
                animation.playTimes = 0;
                _listeners.TryGetValue(EventObject.COMPLETE, out ListenerDelegate<EventObject> all);
                all?.Invoke(EventObject.COMPLETE, new EventObject { animationState = animation.state });
            }
        }
    }
}
