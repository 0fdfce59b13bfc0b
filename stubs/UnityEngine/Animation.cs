// Stand-in for Unity's Animator: written from the game's calls, not the engine.
// No clips run; it records the state played and the parameters set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1;
        public bool logWarnings = true;
        public string CurrentState;
        public List<string> PlayedStates = new List<string>();
        public Dictionary<string, float> Floats = new Dictionary<string, float>();
        public Dictionary<string, bool> Bools = new Dictionary<string, bool>();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = stateName; PlayedStates.Add(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1) { Play(stateName, layer); }

        static T Get<T>(Dictionary<string, T> d, string n) { T v; d.TryGetValue(n, out v); return v; }
        public void SetFloat(string name, float value) { Floats[name] = value; }
        public float GetFloat(string name) { return Get(Floats, name); }
        public void SetBool(string name, bool value) { Bools[name] = value; }
    }
}
