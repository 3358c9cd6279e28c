// Stand-in for Unity's UI (Text, Image, Button), UnityEvent and the EventSystem: the host's pointer
// is over UI only while it says so, and a left press off UI sends OnPointerClick to what the
// pointer's ray hits.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<(Delegate call, object[] args)> calls = new List<(Delegate, object[])>();

        public void AddListener(UnityAction call) => calls.Add((call, Array.Empty<object>()));

        /// <summary>A call with a fixed argument, as the Inspector keeps it: a prefab's copy calls the copy of its target.</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) => calls.Add((call, new object[] { argument }));

        public void Invoke()
        {
            foreach (var (call, args) in calls.ToList())
            {
                try { call.DynamicInvoke(args); }
                catch (Exception e) { Engine.Report(e); }
            }
        }

        internal UnityEvent Copy(Func<object, object> remap)
        {
            var copy = new UnityEvent();
            foreach (var (call, args) in calls)
            {
                object target = remap(call.Target);
                copy.calls.Add((target == call.Target ? call : Delegate.CreateDelegate(call.GetType(), target, call.Method), args));
            }
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>Set by the host while its pointer is over UI.</summary>
        public static bool pointerOverUI;

        public bool IsPointerOverGameObject() => pointerOverUI;

        /// <summary>What a left press off UI lands on: the object that the pointer's ray hits.</summary>
        internal static GameObject Pressed()
        {
            Camera cam = Camera.main;
            if (pointerOverUI || cam == null || !Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity)) return null;
            return hit.transform.gameObject;
        }

        /// <summary>The click, on release: to the handlers of the pressed object, or of its nearest parent that has one.</summary>
        internal static void Click(GameObject pressed)
        {
            for (Transform t = pressed == null ? null : pressed.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<IPointerClickHandler>().ToList();
                foreach (IPointerClickHandler h in handlers)
                {
                    try { h.OnPointerClick(new PointerEventData()); }
                    catch (Exception e) { Engine.Report(e); }
                }
                if (handlers.Count > 0) return;
            }
        }
    }
}
