using UnityEngine;

namespace Survival {
    /// <summary>
    /// A food item the player eats by walking onto its trigger; it feeds once, so two trigger calls
    /// in one frame feed once.
    /// </summary>
    public class Food : MonoBehaviour {
        private bool eaten;

        public bool Eat() {
            if (eaten) {
                return false;
            }
            eaten = true;
            Destroy(gameObject);
            return true;
        }
    }
}
