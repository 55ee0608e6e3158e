// Stand-in for Unity's UI and event libraries: the texts, images, effects and buttons of the screens.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }

    public class Outline : Shadow { }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls) call();
        }
    }
}
