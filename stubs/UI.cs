// Stand-in for Unity's UI (UnityEngine.UI Image and Button, RectTransform, UnityEngine.Events):
// nothing is drawn; the example prints what the scripts set and clicks buttons through Engine.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
    public class RectTransform : Component {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI {
    public class Image : MonoBehaviour {
        public float fillAmount = 1;
        public Color color = new Color(1, 1, 1, 1);

        public RectTransform rectTransform {
            get { return GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>(); }
        }
    }

    public class Button : MonoBehaviour {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            listeners.Add(call);
        }

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) {
                call();
            }
        }
    }
}
