/*
 * Pulses a set of UI images while Enabled, either fading their alpha or scaling their size.
 * Turning it off puts them back to full alpha or their recorded sizes. PlayerController enables it
 * for low health and low satiety.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITween : MonoBehaviour {
    public enum Type {
        alpha,
        size
    }

    public Type type;
    public Image[] sprites;
    private Vector2[] originalSizes;
    private bool _enabled;
    private float alpha;
    public float speed;

    public bool Enabled {
        get {
            return _enabled;
        }
        set {
            // Only a real change does anything, and only switching off restores the images.
            if (_enabled != value) {
                switch (type) {
                    case Type.alpha:
                        if (!value) {
                            alpha = 1;
                            foreach (Image i in sprites) {
                                Color c = i.color;
                                c.a = 1;
                                i.color = c;
                            }
                        }
                        break;
                    case Type.size:
                        if (!value) {
                            for (int i = 0; i < sprites.Length; i++) {
                                sprites[i].rectTransform.sizeDelta = originalSizes[i];
                            }
                        }
                        break;
                    default:
                        break;
                }
                this._enabled = value;
            }
        }
    }

    /// <summary>
    /// Sizes are recorded before any resize, since both FixedUpdate and the Enabled setter scale or
    /// restore from originalSizes.
    /// </summary>
    void Start() {
        if (type == Type.size) {
            originalSizes = new Vector2[sprites.Length];
            for (int i = 0; i < sprites.Length; i++) {
                originalSizes[i] = sprites[i].rectTransform.sizeDelta;
            }
        }
        Enabled = false;
    }

    void FixedUpdate() {
        if (_enabled) {
            // alpha climbs at speed per second and wraps from above 1 to below −1, so its absolute
            // value forms a triangle wave: 1.02 becomes −0.98, read as 0.98, which falls to 0 and
            // rises back to 1.
            alpha += Time.fixedDeltaTime * speed;
            if (alpha > 1) {
                alpha -= 2;
            }
            float updAlpha = Mathf.Clamp01(Mathf.Abs(alpha));
            switch (type) {
                case Type.alpha:
                    foreach (Image i in sprites) {
                        Color c = i.color;
                        c.a = updAlpha;
                        i.color = c;
                    }
                    break;
                case Type.size:
                    // Size runs opposite to alpha, from 0.75 of the original size at 1 to 1.25 at
                    // 0.
                    float updSize = 1.25f - updAlpha * 0.5f;
                    for (int i = 0; i < sprites.Length; i++) {
                        sprites[i].rectTransform.sizeDelta = originalSizes[i] * updSize;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
