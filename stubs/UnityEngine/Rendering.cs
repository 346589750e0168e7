// Stand-in for Unity's rendering types (UnityEngine): Camera, Texture, Texture2D, RenderTexture, Material,
// Sprite, Renderer, SpriteRenderer, SpriteDrawMode, TextMesh, Graphics, Canvas, RenderMode, CanvasGroup,
// CanvasRenderer, Animator, AnimatorStateInfo, AnimationCurve, ParticleSystem. They keep state and draw nothing.
// Camera is orthographic, looks along +z from its transform's position and shows 2 * orthographicSize
// world units across Screen.height pixels.
using System;

namespace UnityEngine.Rendering
{
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        private float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - c.x) / k + Screen.width / 2f, (position.y - c.y) / k + Screen.height / 2f, position.z - c.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = WorldToScreenPoint(position);
            return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Sprite : Object
    {
        // A blank placeholder is 100 x 100 pixels (1 x 1 world unit).
        private Rect _rect = new Rect(0f, 0f, 100f, 100f);

        public Rect rect
        {
            get { return _rect; }
        }
    }

    public static class Graphics
    {
        // Nothing is drawn: the copy only hands the source on as the material's texture.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (mat != null)
            {
                mat.mainTexture = source;
            }
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public enum SpriteDrawMode
    {
        Simple,
        Sliced
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public SpriteDrawMode drawMode;
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class CanvasRenderer : Component
    {
        private Color _color = new Color(1f, 1f, 1f, 1f);

        public Color GetColor()
        {
            return _color;
        }

        public void SetAlpha(float alpha)
        {
            _color.a = alpha;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _tag;

        internal AnimatorStateInfo(string tag)
        {
            _tag = tag;
        }

        public bool IsTag(string tag)
        {
            return _tag == tag;
        }
    }

    // No controller is here: a state's tag is its name, and a prefab may name the first state ("_state").
    // The plainest clip: a state the prefab names ("_clips") sets the objects it lists active or inactive.
    public class Animator : Behaviour
    {
        [Serializable]
        private class Clip
        {
            public string state;
            public GameObject[] show;
            public GameObject[] hide;
        }

        [SerializeField]
        private string _state = "";
        [SerializeField]
        private Clip[] _clips;
        private string _firstState;

        public float speed { get; set; } = 1f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_state);
        }

        public void Play(string stateName)
        {
            _firstState ??= _state;
            _state = stateName;
            foreach (Clip clip in _clips ?? new Clip[0])
            {
                if (clip.state == stateName)
                {
                    Array.ForEach(clip.show ?? new GameObject[0], go => go.SetActive(true));
                    Array.ForEach(clip.hide ?? new GameObject[0], go => go.SetActive(false));
                }
            }
        }

        public void Rebind()
        {
            _state = _firstState ?? _state;
        }
    }

    // Keys are (time, value) pairs, evaluated linearly and held flat outside; with no keys the curve is 1.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Vector2[] _keys;

        public float Evaluate(float time)
        {
            if (_keys == null || _keys.Length == 0)
            {
                return 1f;
            }
            if (time <= _keys[0].x)
            {
                return _keys[0].y;
            }
            for (int i = 1; i < _keys.Length; i++)
            {
                if (time <= _keys[i].x)
                {
                    Vector2 a = _keys[i - 1];
                    Vector2 b = _keys[i];
                    return b.x > a.x ? a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x) : b.y;
                }
            }
            return _keys[_keys.Length - 1].y;
        }
    }

    public class ParticleSystem : Component
    {
        private bool _playing;

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
