// Stands in for Unity's sound, particles, animation, materials, UI text and inspector attributes: no sound and no
// rendering, only the state that the game's scripts set, kept so that it can be seen.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioSource : Component {
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class Animator : Component {
        public readonly List<string> triggered = new List<string>();
        public void SetTrigger(string name) { triggered.Add(name); }
    }

    public class Material {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float value; floats.TryGetValue(name, out value); return value; }
    }

    public class MeshRenderer : Component {
        public Material sharedMaterial;
    }

    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }

    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
    }
}
