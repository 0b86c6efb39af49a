// Stand-in for the Unity engine's UI (headless): texts, images and buttons keep their state;
// nothing is drawn. A button's listeners can be read back, so a start or a test can press it.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
        public int GetPersistentEventCount() => listeners.Count;
        public string GetPersistentMethodName(int index) => listeners[index].Method.Name;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        Material ownMaterial;
        public Material material { get => ownMaterial ?? (ownMaterial = new Material()); set => ownMaterial = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic { public string text = ""; }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
