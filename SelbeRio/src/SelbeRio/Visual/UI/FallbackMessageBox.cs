/*
 * Builds a modal message box entirely in code on its own GameObject: a screen-space overlay
 * canvas, a dimming overlay, a scrolling message, an optional checkbox and a row of buttons.
 * Callers use Create and then one Show overload, once; ShowInternal validates the buttons and sets
 * up the canvas, and Build creates the hierarchy. While shown, Update refits the dialog to the
 * screen's safe area whenever the screen size or safe area changes, and LateUpdate keeps the
 * canvas on the highest sorting layer and order. Any button reads the checkbox state, closes the
 * box, then passes that state to its callback.
 */
#nullable disable warnings
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelbeRio.Visual.UI
{
    /// <summary>
    /// A minimal UGUI-based message box. It is programmatically built and
    /// requires no prefab.
    /// </summary>
    public sealed class FallbackMessageBox : MonoBehaviour
    {
        /// <summary>
        /// Label and callback for one button; the callback receives whether the checkbox was ticked
        /// at press time and may be null.
        /// </summary>
        public sealed class ButtonOption
        {
            public string Label { get; private set; }
            public Action<bool> OnPressed { get; private set; }

            public ButtonOption(string label, Action<bool> onPressed)
            {
                if (string.IsNullOrEmpty(label))
                    throw new ArgumentException("A button label is required.", nameof(label));

                Label = label;
                OnPressed = onPressed;
            }
        }

        /// <summary>
        /// Shared by the CanvasScaler reference resolution and the safe-area conversion so both
        /// work in the same units.
        /// </summary>
        private const float baseResolutionWidth = 1024f;

        private Toggle toggle;
        private RectTransform dialogRect;
        private Canvas canvas;
        /// <summary>
        /// Screen state last applied by UpdateSafeAreaLayout; Update compares against these so it
        /// relays out only on change.
        /// </summary>
        private float lastScreenWidth;
        private float lastScreenHeight;
        private Rect lastSafeArea;
        /// <summary>
        /// Set once the UI is built, so a second Show throws instead of adding another Canvas to
        /// the same object.
        /// </summary>
        private bool isShown;
        private bool isClosing;

        /// <summary>
        /// False when no toggle was created because the toggle message was null or empty.
        /// </summary>
        public bool IsToggleOn => toggle != null && toggle.isOn;

        public static FallbackMessageBox Create()
        {
            // The new object has no parent, so the box sits at the scene root until Close destroys
            // it.
            GameObject rootObject = new GameObject("FallbackMessageBox");
            return rootObject.AddComponent<FallbackMessageBox>();
        }

        public void Show(string message, ButtonOption button, string toggleMessage = null)
        {
            ShowInternal(message, toggleMessage, new[] { button });
        }

        public void Show(string message, ButtonOption[] buttons, string toggleMessage = null)
        {
            ShowInternal(message, toggleMessage, buttons);
        }

        public void Show(string message, ButtonOption firstButton, ButtonOption secondButton, string toggleMessage = null)
        {
            ShowInternal(message, toggleMessage, new[] { firstButton, secondButton });
        }

        private void ShowInternal(string message, string toggleMessage, ButtonOption[] buttons)
        {
            if (isShown)
                throw new InvalidOperationException("This FallbackMessageBox has already been shown.");

            // Validation happens before any component is added, so a rejected call leaves the
            // object unchanged.
            if (buttons == null || buttons.Length < 1)
                throw new ArgumentException("Provide at least one button.", nameof(buttons));

            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == null)
                    throw new ArgumentException("Button options cannot be null.", nameof(buttons));
            }

            Canvas uiCanvas = gameObject.AddComponent<Canvas>();
            uiCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
            uiCanvas.overrideSorting = true;
            // short.MaxValue (32767) is the highest sorting order, so this canvas draws over
            // overlays with lower orders.
            uiCanvas.sortingOrder = short.MaxValue;

            CanvasScaler scaler = gameObject.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(baseResolutionWidth, 720f);
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            // A match value of 0 scales by width only, so one reference unit is Screen.width /
            // 1024 pixels, the same ratio UpdateSafeAreaLayout uses.
            scaler.matchWidthOrHeight = 0f;

            // Without a GraphicRaycaster on the canvas, the buttons and toggle receive no clicks.
            gameObject.AddComponent<GraphicRaycaster>();

            if (EventSystem.current == null)
                CreateEventSystem();

            isShown = true;
            Build(transform, message, toggleMessage, buttons);
        }

        private static void CreateEventSystem()
        {
            // Only needed when the application doesn't already provide one.
            GameObject eventSystem = new GameObject("FallbackMessageBoxEventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<StandaloneInputModule>();
        }

        private void Build(
            Transform canvas,
            string message,
            string toggleMessage,
            ButtonOption[] buttons)
        {
            this.canvas = canvas.GetComponent<Canvas>();
            // Built-in font, so no font asset needs to be assigned.
            Font font = Resources.GetBuiltinResource<Font>("Arial.ttf");

            // Full-screen dimming overlay consumes all pointer input.
            GameObject overlay = CreateRect("Overlay", canvas);
            RectTransform overlayRect = overlay.GetComponent<RectTransform>();
            SetFullStretch(overlayRect);

            Image overlayImage = overlay.AddComponent<Image>();
            overlayImage.color = new Color(0f, 0f, 0f, 0.62f);

            GameObject dialog = CreateRect("Dialog", overlay.transform);
            dialogRect = dialog.GetComponent<RectTransform>();
            dialogRect.pivot = new Vector2(0.5f, 0.5f);
            // Initial size only; UpdateSafeAreaLayout replaces it at the end of Build, but the
            // button width calculation below reads this 900 width first.
            dialogRect.sizeDelta = new Vector2(900f, 560f);

            Image dialogImage = dialog.AddComponent<Image>();
            dialogImage.color = new Color(0.15f, 0.15f, 0.17f, 1f);

            VerticalLayoutGroup dialogLayout = dialog.AddComponent<VerticalLayoutGroup>();
            dialogLayout.padding = new RectOffset(32, 32, 28, 28);
            dialogLayout.spacing = 18f;
            dialogLayout.childAlignment = TextAnchor.MiddleCenter;
            dialogLayout.childControlWidth = true;
            dialogLayout.childControlHeight = true;
            dialogLayout.childForceExpandWidth = true;
            dialogLayout.childForceExpandHeight = false;

            // Long messages scroll inside the dialog instead of growing indefinitely.
            GameObject messageViewport = CreateRect("MessageViewport", dialog.transform);
            Image viewportImage = messageViewport.AddComponent<Image>();
            // A nearly invisible Image gives the Mask a graphic to clip with, and showMaskGraphic
            // hides it.
            viewportImage.color = new Color(1f, 1f, 1f, 0.01f);

            Mask viewportMask = messageViewport.AddComponent<Mask>();
            viewportMask.showMaskGraphic = false;

            LayoutElement viewportLayout = messageViewport.AddComponent<LayoutElement>();
            viewportLayout.minHeight = 100f;
            viewportLayout.flexibleHeight = 1f;

            ScrollRect scrollRect = messageViewport.AddComponent<ScrollRect>();
            scrollRect.horizontal = false;
            scrollRect.vertical = true;
            scrollRect.movementType = ScrollRect.MovementType.Clamped;

            GameObject messageContent = CreateRect("MessageContent", messageViewport.transform);
            RectTransform messageContentRect = messageContent.GetComponent<RectTransform>();
            // Anchored to the top edge and stretched horizontally so text starts at the top and
            // the ContentSizeFitter grows the content downward.
            messageContentRect.anchorMin = new Vector2(0f, 1f);
            messageContentRect.anchorMax = new Vector2(1f, 1f);
            messageContentRect.pivot = new Vector2(0.5f, 1f);
            messageContentRect.sizeDelta = Vector2.zero;

            VerticalLayoutGroup messageLayout = messageContent.AddComponent<VerticalLayoutGroup>();
            messageLayout.childAlignment = TextAnchor.UpperLeft;
            messageLayout.childControlWidth = true;
            messageLayout.childControlHeight = true;
            messageLayout.childForceExpandWidth = true;
            messageLayout.childForceExpandHeight = false;

            ContentSizeFitter messageFitter = messageContent.AddComponent<ContentSizeFitter>();
            messageFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            scrollRect.viewport = messageViewport.GetComponent<RectTransform>();
            scrollRect.content = messageContentRect;

            Text messageText = CreateText("Message", messageContent.transform, font, 22, TextAnchor.UpperLeft);
            // A null message shows as empty text rather than failing.
            messageText.text = message ?? string.Empty;
            messageText.color = Color.white;
            messageText.horizontalOverflow = HorizontalWrapMode.Wrap;
            messageText.verticalOverflow = VerticalWrapMode.Overflow;

            // Created only for a non-empty message; being added before the button row, it sits
            // between the text and the buttons in the dialog layout.
            if (!string.IsNullOrEmpty(toggleMessage))
                toggle = CreateToggle(dialog.transform, font, toggleMessage);

            GameObject buttonRow = CreateRect("Buttons", dialog.transform);
            HorizontalLayoutGroup buttonLayout = buttonRow.AddComponent<HorizontalLayoutGroup>();

            buttonLayout.spacing = 8f;
            buttonLayout.childAlignment = TextAnchor.MiddleRight;
            buttonLayout.childControlWidth = false;
            buttonLayout.childControlHeight = true;
            buttonLayout.childForceExpandWidth = false;
            buttonLayout.childForceExpandHeight = false;

            LayoutElement buttonRowLayout = buttonRow.AddComponent<LayoutElement>();
            buttonRowLayout.preferredHeight = 40f;

            // Row width left after padding and gaps, at least 90. With two buttons: 900 - 64 - 8 =
            // 828, split into 414 each, then capped at 360 by maxButtonWidth.
            float availableButtonWidth = Mathf.Max(
                90f,
                dialogRect.sizeDelta.x
                    - dialogLayout.padding.horizontal
                    - buttonLayout.spacing * (buttons.Length - 1));
            float maxButtonWidth = Mathf.Min(360f, availableButtonWidth / buttons.Length);

            for (int i = 0; i < buttons.Length; i++)
            {
                ButtonOption option = buttons[i];
                Button button = CreateButton(buttonRow.transform, font, option.Label, maxButtonWidth);

                // option is declared inside the loop, so each listener calls its own button's
                // callback.
                button.onClick.AddListener(() =>
                {
                    // Read before Close so the callback gets the state shown at press time; Unity
                    // defers Destroy, so the callback still runs this frame.
                    bool toggleOn = IsToggleOn;
                    Close();
                    option.OnPressed?.Invoke(toggleOn);
                });
            }

            // Sizes the dialog now and records the screen state, so Update stays idle until
            // something changes.
            UpdateSafeAreaLayout();
        }

        private void Update()
        {
            // Exact comparisons, so any change in resolution, orientation or safe area triggers a
            // relayout.
            if (lastScreenWidth != Screen.width
                || lastScreenHeight != Screen.height
                || lastSafeArea != Screen.safeArea)
            {
                UpdateSafeAreaLayout();
            }
        }

        private void LateUpdate()
        {
            // Nothing to adjust until Show has built the canvas.
            if (canvas == null)
                return;

            // Application-created overlay canvases also use extreme sorting values.
            // Selecting the sorting layer with the largest value keeps this
            // message box above conflicting overlays.
            SortingLayer[] sortingLayers = SortingLayer.layers;

            if (sortingLayers.Length > 0)
            {
                int topmostLayerID = sortingLayers[0].id;
                int topmostLayerValue = sortingLayers[0].value;

                // Keeps the layer with the largest value; on ties the earlier layer stays chosen.
                for (int i = 1; i < sortingLayers.Length; i++)
                {
                    if (sortingLayers[i].value <= topmostLayerValue)
                        continue;

                    topmostLayerValue = sortingLayers[i].value;
                    topmostLayerID = sortingLayers[i].id;
                }

                canvas.sortingLayerID = topmostLayerID;
            }

            // Reapplied every frame in case other code has changed these canvas settings.
            canvas.overrideSorting = true;
            canvas.sortingOrder = short.MaxValue;

            // Same-layer siblings are then ordered with the root placed last.
            Transform parent = transform.parent;

            // Moves the object only when it has a parent and is not already last, avoiding a
            // hierarchy change every frame.
            if (parent != null && transform.GetSiblingIndex() != parent.childCount - 1)
                transform.SetAsLastSibling();
        }

        private void UpdateSafeAreaLayout()
        {
            // Before Build has run there is no dialog to size.
            if (dialogRect == null || canvas == null)
                return;

            lastScreenWidth = Screen.width;
            lastScreenHeight = Screen.height;
            Rect safeArea = Screen.safeArea;
            lastSafeArea = safeArea;

            // Convert safe-area pixels into the current Canvas reference units.
            float pixelsPerReferenceUnit = Mathf.Max(0.01f, Screen.width / baseResolutionWidth);
            float safeWidth = safeArea.width / pixelsPerReferenceUnit;
            float safeHeight = safeArea.height / pixelsPerReferenceUnit;

            // Keeps a comfortable minimum size while fitting the dialog into the safe area.
            float width = Mathf.Max(240f, Mathf.Min(960f, safeWidth * 0.9f));
            // Example on a 2048x1536 screen with a full safe area: 2 pixels per unit gives
            // 1024x768 units, so width = min(960, 921.6) = 921.6 and height = min(760, 629.76) =
            // 629.76, both above the 240 floor.
            float height = Mathf.Max(240f, Mathf.Min(760f, safeHeight * 0.82f));

            Vector2 center = safeArea.center;
            // The safe-area centre as a fraction of the screen, e.g. (0.5, 0.5) for a centred safe
            // area; with anchorMin equal to anchorMax, sizeDelta is the dialog's full size.
            Vector2 anchor = new Vector2(
                center.x / Mathf.Max(1f, Screen.width),
                center.y / Mathf.Max(1f, Screen.height));

            dialogRect.anchorMin = anchor;
            dialogRect.anchorMax = anchor;
            dialogRect.sizeDelta = new Vector2(width, height);
        }

        /// <summary>
        /// Builds a checkbox row whose checkmark is shown and hidden by the onValueChanged
        /// listener, since Toggle.graphic is left unset.
        /// </summary>
        private static Toggle CreateToggle(Transform parent, Font font, string label)
        {
            GameObject toggleObject = CreateRect("Toggle", parent);

            HorizontalLayoutGroup toggleLayout = toggleObject.AddComponent<HorizontalLayoutGroup>();
            toggleLayout.spacing = 8f;
            toggleLayout.childAlignment = TextAnchor.MiddleLeft;
            toggleLayout.childControlWidth = true;
            toggleLayout.childControlHeight = true;
            toggleLayout.childForceExpandWidth = false;
            toggleLayout.childForceExpandHeight = false;

            LayoutElement toggleRowLayout = toggleObject.AddComponent<LayoutElement>();
            toggleRowLayout.preferredHeight = 28f;

            GameObject background = CreateRect("Checkbox", toggleObject.transform);
            Image backgroundImage = background.AddComponent<Image>();
            backgroundImage.color = Color.white;

            LayoutElement backgroundLayout = background.AddComponent<LayoutElement>();
            backgroundLayout.preferredWidth = 22f;
            backgroundLayout.preferredHeight = 22f;

            GameObject checkmarkObject = CreateRect("Checkmark", background.transform);
            RectTransform checkmarkRect = checkmarkObject.GetComponent<RectTransform>();
            SetFullStretch(checkmarkRect);

            // Draw the check as a short and a long diagonal stroke so it always
            // looks like one stable check. Text fonts contain ✓/✔ glyphs, but
            // their visible stroke shapes and baselines can vary between fonts.
            CreateCheckmarkStroke(
                "CheckShortStroke",
                checkmarkObject.transform,
                new Vector2(-3f, -2f),
                new Vector2(2.5f, 8f),
                45f);

            CreateCheckmarkStroke(
                "CheckLongStroke",
                checkmarkObject.transform,
                new Vector2(2f, 1f),
                new Vector2(2.5f, 14f),
                -38f);

            // Hidden to match the isOn = false set below; that assignment happens before the
            // listener is added, so nothing else hides it.
            checkmarkObject.SetActive(false);

            Text labelText = CreateText("Label", toggleObject.transform, font, 16, TextAnchor.MiddleLeft);
            labelText.text = label;
            labelText.color = Color.white;
            labelText.horizontalOverflow = HorizontalWrapMode.Wrap;

            LayoutElement labelLayout = labelText.gameObject.AddComponent<LayoutElement>();
            // Lets the label take the remaining width so long text wraps instead of widening the
            // row.
            labelLayout.flexibleWidth = 1f;

            Toggle toggle = toggleObject.AddComponent<Toggle>();
            toggle.targetGraphic = backgroundImage;
            toggle.isOn = false;
            toggle.onValueChanged.AddListener(isOn => checkmarkObject.SetActive(isOn));

            return toggle;
        }

        private static void CreateCheckmarkStroke(
            string name,
            Transform parent,
            Vector2 position,
            Vector2 size,
            float rotation)
        {
            // Each stroke is a thin rotated rectangle placed relative to the checkbox centre.
            GameObject strokeObject = CreateRect(name, parent);

            RectTransform strokeRect = strokeObject.GetComponent<RectTransform>();
            strokeRect.anchorMin = new Vector2(0.5f, 0.5f);
            strokeRect.anchorMax = new Vector2(0.5f, 0.5f);
            strokeRect.pivot = new Vector2(0.5f, 0.5f);
            strokeRect.anchoredPosition = position;
            strokeRect.sizeDelta = size;
            strokeRect.localRotation = Quaternion.Euler(0f, 0f, rotation);

            Image strokeImage = strokeObject.AddComponent<Image>();
            strokeImage.color = new Color(0.10f, 0.55f, 0.95f, 1f);
        }

        private static Button CreateButton(
            Transform parent,
            Font font,
            string label,
            float maxWidth)
        {
            GameObject buttonObject = CreateRect("Button", parent);

            Image image = buttonObject.AddComponent<Image>();
            image.color = new Color(0.25f, 0.38f, 0.55f, 1f);

            LayoutElement layout = buttonObject.AddComponent<LayoutElement>();

            // The width follows the label length, limited to the shared maximum.
            layout.minWidth = 90f;
            // E.g. "OK" gives 9*2+28 = 46, raised to 90; a 40-character label gives 388, reduced
            // to maxWidth.
            layout.preferredWidth = Mathf.Min(maxWidth, Mathf.Max(90f, 9f * label.Length + 28f));
            layout.preferredHeight = 40f;

            Text text = CreateText("Label", buttonObject.transform, font, 16, TextAnchor.MiddleCenter);
            SetFullStretch(text.rectTransform);
            text.text = label;
            text.color = Color.white;
            text.horizontalOverflow = HorizontalWrapMode.Wrap;
            // The label ignores raycasts so clicks reach the button's Image.
            text.raycastTarget = false;

            Button button = buttonObject.AddComponent<Button>();
            button.targetGraphic = image;
            return button;
        }

        private static Text CreateText(
            string name,
            Transform parent,
            Font font,
            int size,
            TextAnchor alignment)
        {
            GameObject textObject = CreateRect(name, parent);

            Text text = textObject.AddComponent<Text>();

            text.font = font;
            text.fontSize = size;
            text.alignment = alignment;
            // Rich text is off, so markup in the message or labels shows literally.
            text.supportRichText = false;

            return text;
        }

        private static GameObject CreateRect(string name, Transform parent)
        {
            // Created with a RectTransform so UI layout applies; SetParent with false keeps local
            // values instead of preserving world position.
            GameObject rectObject = new GameObject(
                name,
                typeof(RectTransform));

            rectObject.transform.SetParent(parent, false);
            return rectObject;
        }

        /// <summary>
        /// Anchors to the parent's corners with zero offsets so the rect exactly fills its parent.
        /// </summary>
        private static void SetFullStretch(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }

        public void Close()
        {
            // Repeated calls return early, so Destroy is requested only once.
            if (isClosing)
                return;

            isClosing = true;

            Destroy(gameObject);
        }
    }
}
