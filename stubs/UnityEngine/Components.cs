// Stand-in for the Unity components the scripts use: CanvasGroup, ParticleSystem,
// AudioSource, BoxCollider2D, the UI graphics and layout, and the EventSystem. Nothing is
// drawn or heard: each keeps the state the scripts set and counts what it played.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying;
        public int particleCount;

        public void Emit(int count)
        {
            particleCount += count;
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public int playCount;

        public void Play()
        {
            playCount++;
        }

        public void PlayDelayed(float delay)
        {
            playCount++;
        }
    }

    public class BoxCollider2D : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture2D texture;
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }
}
