// Stand-in for the Unity engine: camera, renderers, materials, audio, animation and the inspector attributes.
// Nothing is drawn and no sound is heard; what would be is kept in fields that the host can show.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        const float nearClipPlane = 0.3f;
        /// <summary>
        /// The screen is fixed at 1280 by 720 in this stub. In Unity, pixelWidth and pixelHeight
        /// follow the camera's real render target.
        /// </summary>
        const int pixelWidth = 1280, pixelHeight = 720;
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        Vector3 HalfView { get { return new Vector3(orthographicSize * aspect, orthographicSize, 0); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position, h = HalfView;
            return new Vector3(p.x + (position.x / pixelWidth * 2f - 1f) * h.x, p.y + (position.y / pixelHeight * 2f - 1f) * h.y, p.z + position.z);
        }

        /// <summary>Host side: the screen point over a world position.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position, h = HalfView;
            return new Vector3(((position.x - p.x) / h.x + 1f) / 2f * pixelWidth, ((position.y - p.y) / h.y + 1f) / 2f * pixelHeight, position.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), new Vector3(0, 0, 1));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        readonly HashSet<string> shaderProperties;
        readonly Dictionary<string, Vector4> values = new Dictionary<string, Vector4>();

        /// <summary>A material whose shader declares these properties.</summary>
        public Material(params string[] properties) { shaderProperties = new HashSet<string>(properties); }

        public Material(Material source)
        {
            name = source.name;
            shaderProperties = source.shaderProperties;
            values = new Dictionary<string, Vector4>(source.values);
        }

        public bool HasProperty(string propertyName) { return shaderProperties.Contains(propertyName); }
        public Vector4 GetVector(string propertyName) { return values.TryGetValue(propertyName, out Vector4 v) ? v : new Vector4(); }
        public void SetVector(string propertyName, Vector4 value) { values[propertyName] = value; }
        public Color GetColor(string propertyName) { Vector4 v = GetVector(propertyName); return new Color(v.x, v.y, v.z, v.w); }
        public void SetColor(string propertyName, Color value) { values[propertyName] = new Vector4(value.r, value.g, value.b, value.a); }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; if (Engine.Played != null) Engine.Played(this); }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public void Play() { if (Engine.Played != null) Engine.Played(this); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> parameters = new Dictionary<string, int>();
        public void SetBool(string parameterName, bool value) { parameters[parameterName] = value ? 1 : 0; }
        public bool GetBool(string parameterName) { return GetInteger(parameterName) != 0; }
        public void SetInteger(string parameterName, int value) { parameters[parameterName] = value; }
        public int GetInteger(string parameterName) { return parameters.TryGetValue(parameterName, out int v) ? v : 0; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Straight lines between its keys, held flat before the first and after the last.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Unity eases between keys made with Keyframe(time, value), whose tangents are 0. This
        /// stub draws straight lines, so its fades rise at a constant rate.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Setting value here neither clamps it to the slider's range, which is 0 to 1 by default
        /// in Unity, nor raises onValueChanged as Unity does.
        /// </summary>
        public float value;
    }
}
