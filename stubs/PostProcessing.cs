// Stand-in for Unity's post-processing stack (UnityEngine.Rendering.PostProcessing), which can't be
// had here: a profile holds settings whose values are kept, and nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public class FloatParameter
    {
        public float value;
        public static implicit operator float(FloatParameter p) => p.value;
    }

    public class PostProcessEffectSettings : ScriptableObject { }

    public class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter saturation = new FloatParameter();
    }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>
        /// A type already in the list is added again here, unlike the post-processing stack, which
        /// throws when that effect already exists.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            T s = new T();
            settings.Add(s);
            return s;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }
}
