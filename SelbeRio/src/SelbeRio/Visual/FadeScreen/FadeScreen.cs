using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace SelbeRio.Visual.FadeScreen
{
    /// <summary>
    /// A black screen-sized cover that fades in and out, reporting each state through FadeEvent.
    /// </summary>
    public class FadeScreen : MonoBehaviour
    {
        public event UnityAction<FadeScreen, FadeState> FadeEvent;

        private FadeState startState;
        private SpriteRenderer cover;

        public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayerName)
        {
            var go = new GameObject("FadeScreen");
            var cover = go.AddComponent<SpriteRenderer>();
            cover.sprite = Sprite.Create(new Texture2D(Screen.width, Screen.height), new Rect(0f, 0f, Screen.width, Screen.height), new Vector2(0.5f, 0.5f));
            cover.color = new Color(0f, 0f, 0f, state == FadeState.VISIBLE ? 1f : 0f);
            cover.sortingLayerName = sortingLayerName;
            cover.sortingOrder = short.MaxValue;
            FadeScreen screen = go.AddComponent<FadeScreen>();
            screen.cover = cover;
            screen.startState = state;
            return screen;
        }

        private void Start()
        {
            Raise(startState);
        }

        /// <summary>
        /// Fades to black over fade, raises IN and VISIBLE once the cover is fully black, holds, fades back and raises INVISIBLE.
        /// </summary>
        public void FadeInOut(float fade, float hold)
        {
            Fade(1f, fade, () =>
            {
                Raise(FadeState.IN);
                Raise(FadeState.VISIBLE);
                Fade(1f, hold, () => Fade(0f, fade, () => Raise(FadeState.INVISIBLE)));
            });
        }

        private void Fade(float alpha, float duration, TweenCallback done)
        {
            DOTween.To(() => cover.color.a, a => cover.color = new Color(0f, 0f, 0f, a), alpha, duration).SetEase(Ease.Linear).OnComplete(done);
        }

        private void Raise(FadeState state)
        {
            if (FadeEvent != null) FadeEvent(this, state);
        }
    }
}
