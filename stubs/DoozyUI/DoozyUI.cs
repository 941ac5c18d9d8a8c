// Stand-in for DoozyUI: UIElements registered by name and category, shown and hidden through UIManager (no animations: in and out are instant).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public string elementName = "";
        public string elementCategory = "";
        public bool startHidden;
        public bool isVisible = true;
        public UnityEvent OnInAnimationsStart = new UnityEvent();
        public UnityEvent OnOutAnimationsStart = new UnityEvent();

        public CanvasGroup CanvasGroup => GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();

        void Awake() { UIManager.Register(this); }
        void OnEnable() { UIManager.Register(this); }
        void Start() { if (startHidden) { isVisible = false; gameObject.SetActive(false); } }
        void OnDestroy() { UIManager.Unregister(this); }

        // Activates the element and raises its in event.
        public void Show(bool instantAction)
        {
            gameObject.SetActive(true);
            isVisible = true;
            OnInAnimationsStart.Invoke();
        }

        // Raises the out event, then deactivates the element (unless shouldDisable is false).
        public void Hide(bool instantAction, bool shouldDisable = true)
        {
            isVisible = false;
            OnOutAnimationsStart.Invoke();
            if (shouldDisable) gameObject.SetActive(false);
        }
    }

    public class UIButton : MonoBehaviour
    {
        public void DisableButton() { var b = GetComponent<Button>(); if (b != null) b.interactable = false; }
        public void EnableButton() { var b = GetComponent<Button>(); if (b != null) b.interactable = true; }
        /// <summary>
        /// These do nothing here, since this stub runs no button animations for them to stop or
        /// reset.
        /// </summary>
        public void StopNormalLoop() { }
        public void ResetAnimations() { }
    }

    public static class UIManager
    {
        static readonly List<UIElement> elements = new List<UIElement>();
        static UIManager() { Host.OnReset += elements.Clear; }

        internal static void Register(UIElement e) { if (!elements.Contains(e)) elements.Add(e); }
        internal static void Unregister(UIElement e) { elements.Remove(e); }

        public static List<UIElement> GetUiElements(string elementName, string elementCategory)
        {
            elements.RemoveAll(e => e == null);
            return elements.FindAll(e => e.elementName == elementName && e.elementCategory == elementCategory);
        }

        public static void ShowUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            foreach (var e in GetUiElements(elementName, elementCategory)) e.Show(instantAction);
        }

        public static void HideUiElement(string elementName, string elementCategory, bool instantAction = false, bool shouldDisable = true)
        {
            foreach (var e in GetUiElements(elementName, elementCategory)) e.Hide(instantAction, shouldDisable);
        }

        /// <summary>
        /// These only log the name; DoozyUI's UIManager plays the named UI sound and sends the game
        /// event to its listeners.
        /// </summary>
        public static void PlaySound(string soundName) { Debug.Log("UIManager.PlaySound " + soundName); }
        public static void SendGameEvent(string gameEvent) { Debug.Log("UIManager.SendGameEvent " + gameEvent); }
    }
}
