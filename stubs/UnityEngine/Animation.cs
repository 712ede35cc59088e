// Stand-in for Unity's engine (UnityEngine): Animator and its state info, StateMachineBehaviour,
// AnimationClip, AnimationEvent and AnimationCurve. There is no controller asset: an Animator holds
// the parameters that are set on it and the states that are played on it; a state's clip is blank
// (1 s, no events) and plays once, then the layer goes back to its entry state, as an exit-time
// transition would; a looping one (StandIn.stateLooping) plays on until another state is played.
// normalizedTime moves on with the clock at the Animator's speed. The
// StateMachineBehaviours of a state are those the Player's controller table gives for its name
// (StandIn.stateBehaviours): they get OnStateEnter when it is played, OnStateUpdate as it plays and
// OnStateExit when it ends or another state is played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_Path;
        internal float m_NormalizedTime, m_Length, m_Speed;

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return m_Name != 0 && (h == m_Name || h == m_Path);
        }
        public int fullPathHash => m_Path;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        public AnimationClip clip => m_Clip;
    }

    /// <summary>A blank clip: 1 s long, no events.</summary>
    public class AnimationClip : Object
    {
        public float length => 1f;
        /// <summary>A looping clip plays on until another state is played (StandIn.stateLooping names them).</summary>
        public bool isLooping { get; internal set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public sealed class Animator : Behaviour
    {
        sealed class Layer
        {
            public string name;
            public string state;      // null: the entry state
            public int stateHash;
            public float time;        // seconds in the current state
        }

        const string BaseLayer = "Base Layer";
        readonly Dictionary<int, AnimatorControllerParameter> m_Parameters = new Dictionary<int, AnimatorControllerParameter>();
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        readonly HashSet<int> m_States = new HashSet<int>();
        readonly List<Layer> m_Layers = new List<Layer> { new Layer { name = BaseLayer } };
        readonly Dictionary<int, AnimationClip> m_Clips = new Dictionary<int, AnimationClip>();
        readonly Dictionary<int, StateMachineBehaviour[]> m_Behaviours = new Dictionary<int, StateMachineBehaviour[]>();

        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        public Vector3 deltaPosition => Vector3.zero;

        public static int StringToHash(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            // Unity's hash is a CRC-32 of the name
            uint crc = 0xFFFFFFFFu;
            foreach (byte ch in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= ch;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        // ---- parameters ----
        /// <summary>The parameters set on it so far; a hash set without its name has none.</summary>
        public AnimatorControllerParameter[] parameters => m_Parameters.Values.Where(p => p.name != "").ToArray();

        void Set(string name, object value)
        {
            int h = StringToHash(name);
            if (!m_Parameters.ContainsKey(h) || m_Parameters[h].name == "")
                m_Parameters[h] = new AnimatorControllerParameter { name = name };
            m_Values[h] = value;
        }
        void Set(int id, object value)
        {
            if (!m_Parameters.ContainsKey(id)) m_Parameters[id] = new AnimatorControllerParameter();
            m_Values[id] = value;
        }
        T Get<T>(int id) => m_Values.TryGetValue(id, out var v) && v is T t ? t : default;

        /// <summary>Instantiate: the copy has the same controller, so the same named parameters and values.</summary>
        internal void CopyParameters(Animator from)
        {
            foreach (var p in from.m_Parameters.Where(p => p.Value.name != "")) { m_Parameters[p.Key] = p.Value; m_Values[p.Key] = from.m_Values[p.Key]; }
        }

        public void SetBool(string name, bool value) => Set(name, value);
        public void SetBool(int id, bool value) => Set(id, value);
        public bool GetBool(int id) => Get<bool>(id);
        public void SetFloat(string name, float value) => Set(name, value);
        public void SetFloat(int id, float value) => Set(id, value);
        public float GetFloat(int id) => Get<float>(id);
        public void SetTrigger(string name) => Set(name, true);
        public void SetTrigger(int id) => Set(id, true);
        public void ResetTrigger(string name) => Set(name, false);

        // ---- layers ----
        /// <summary>Weights blend poses, which are not kept; the layer comes into being.</summary>
        public void SetLayerWeight(int layerIndex, float weight)
        {
            while (m_Layers.Count <= layerIndex) m_Layers.Add(new Layer { name = "Layer " + m_Layers.Count });
        }
        Layer LayerAt(int layerIndex) => layerIndex >= 0 && layerIndex < m_Layers.Count ? m_Layers[layerIndex] : m_Layers[0];

        // ---- states ----
        /// <summary>A state the Animator knows: one that has been played on it.</summary>
        public bool HasState(int layerIndex, int stateID) => m_States.Contains(stateID);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => GoTo(stateName, 0, layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => GoTo(null, stateNameHash, layer, normalizedTime);
        /// <summary>No blending: the state is entered at once.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => GoTo(stateName, 0, layer, normalizedTimeOffset);

        /// <summary>A state by name or by hash; a name "Layer.State" is a full path. Playing a state
        /// that is already current without a time keeps its time, as in Unity.</summary>
        void GoTo(string name, int hash, int layerIndex, float normalizedTime)
        {
            var layer = LayerAt(layerIndex);
            if (name != null)
            {
                int dot = name.LastIndexOf('.');
                string shortName = dot >= 0 ? name.Substring(dot + 1) : name;
                hash = StringToHash(shortName);
                m_States.Add(hash);
                m_States.Add(StringToHash(layer.name + "." + shortName));
                if (hash == 0) return;
                if (hash == layer.stateHash && float.IsNegativeInfinity(normalizedTime)) return;
                Exit(layer);
                layer.state = shortName;
            }
            else
            {
                if (hash == 0) return;
                m_States.Add(hash);
                if (hash == layer.stateHash && float.IsNegativeInfinity(normalizedTime)) return;
                Exit(layer);
                if (hash != layer.stateHash) layer.state = null;
            }
            layer.stateHash = hash;
            layer.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * Clip(hash).length;
            foreach (var b in Behaviours(layer)) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(m_Layers.IndexOf(layer)), m_Layers.IndexOf(layer));
        }

        /// <summary>The behaviours of a layer's current state, made once per state from the controller table.</summary>
        StateMachineBehaviour[] Behaviours(Layer layer)
        {
            if (layer.stateHash == 0) return new StateMachineBehaviour[0];
            if (!m_Behaviours.TryGetValue(layer.stateHash, out var b))
                m_Behaviours[layer.stateHash] = b = (layer.state != null ? StandIn.stateBehaviours(this, layer.state) : null) ?? new StateMachineBehaviour[0];
            return b;
        }

        /// <summary>The layer's current state ends: its behaviours get OnStateExit.</summary>
        void Exit(Layer layer)
        {
            if (layer.stateHash == 0) return;
            var info = GetCurrentAnimatorStateInfo(m_Layers.IndexOf(layer));
            foreach (var b in Behaviours(layer)) b.OnStateExit(this, info, m_Layers.IndexOf(layer));
        }

        AnimationClip Clip(int hash)
        {
            if (!m_Clips.TryGetValue(hash, out var clip))
            {
                var layer = m_Layers.FirstOrDefault(l => l.stateHash == hash);
                m_Clips[hash] = clip = new AnimationClip { name = layer?.state ?? "", isLooping = layer?.state != null && StandIn.stateLooping(this, layer.state) };
            }
            return clip;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var layer = LayerAt(layerIndex);
            // the entry state loops and has no name of its own
            bool entry = layer.stateHash == 0;
            float length = entry ? 1f : Clip(layer.stateHash).length;
            return new AnimatorStateInfo
            {
                m_Name = layer.stateHash,
                m_Path = entry ? 0 : layer.state != null ? StringToHash(layer.name + "." + layer.state) : layer.stateHash,
                m_Length = length,
                m_NormalizedTime = layer.time / length,
                m_Speed = 1f,
            };
        }
        /// <summary>There are no transitions: the next state is always empty.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var layer = LayerAt(layerIndex);
            return layer.stateHash == 0 ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_Clip = Clip(layer.stateHash) } };
        }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];

        // ---- time ----
        /// <summary>Moves every layer on by deltaTime at the Animator's speed.</summary>
        public void Update(float deltaTime)
        {
            foreach (var layer in m_Layers.ToArray())
            {
                layer.time += deltaTime * speed;
                if (layer.stateHash != 0 && !Clip(layer.stateHash).isLooping && layer.time >= Clip(layer.stateHash).length)
                {
                    // the clip has ended: back to the entry state
                    Exit(layer);
                    layer.time -= Clip(layer.stateHash).length;
                    layer.state = null;
                    layer.stateHash = 0;
                }
                else
                    foreach (var b in Behaviours(layer)) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(m_Layers.IndexOf(layer)), m_Layers.IndexOf(layer));
            }
        }

        void Update() => Update(Time.deltaTime);

        /// <summary>Disabling and enabling an Animator starts it over in its entry state, as Unity
        /// rebinds it.</summary>
        void OnDisable()
        {
            foreach (var layer in m_Layers) { layer.state = null; layer.stateHash = 0; layer.time = 0f; }
        }
    }

    public static class AnimatorUtility
    {
        /// <summary>Nothing to do: the stand-in's hierarchy is never optimized away.</summary>
        public static void DeoptimizeTransformHierarchy(GameObject go) { }
    }

    [Serializable]
    public struct Keyframe
    {
        internal float m_Time, m_Value, m_InTangent, m_OutTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
        }
    }

    /// <summary>A curve of keys, kept in time order.</summary>
    [Serializable]
    public class AnimationCurve
    {
        readonly Keyframe[] m_Keys;
        public AnimationCurve(params Keyframe[] keys) { m_Keys = (keys ?? new Keyframe[0]).OrderBy(k => k.m_Time).ToArray(); }
    }
}
