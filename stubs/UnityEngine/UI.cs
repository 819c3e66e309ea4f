// Stand-in for the Unity engine: its UI, TextMeshPro, event, scene and audio mixer types.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
        public bool raycastTarget = true;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
        public float fontSize = 36;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }

        public Vector2 position;
        public InputButton button;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerMoveHandler { void OnPointerMove(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadScene(int index)
        {
            Engine.pendingScene = index;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the values that it is set.</summary>
    public class AudioMixer : Object
    {
        public SortedDictionary<string, float> values = new SortedDictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            // Any name is stored and true is returned. Unity returns false when the mixer has no
            // exposed parameter of that name.
            return true;
        }
    }
}
