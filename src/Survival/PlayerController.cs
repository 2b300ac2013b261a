/*
 * Owns the player's health and satiety, drives the shovel attack and pushes every value change
 * into the HUD objects held by Game.Instance. In the Game state Update runs the start delay and
 * attack cooldown, ticks regeneration and hunger, and fades the red damage overlay. At zero health
 * Death switches the game to Action, and three seconds later Update calls Game.Lose. The health
 * and satiety buttons start rewarded ads whose callbacks refill the stat.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Survival {
    public class PlayerController : MonoBehaviour, HitableObject {
        public static PlayerController Instance;
        
        public Animator anim;
        public float attackCastDistance = 1.5f;
        public float attackDelay = 0.5f;
        private float attackTimer = -1;

        public float maxHealth;
        private float _health;

        private float redRectAlpha;
        private float relativeHeath;
        
        public float _satiety;

        public SphereCollider sphereForCast;
        public GameObject shovel;
        public float damage;
        public int zombieLayer;
        private int enemiesLayerMask;

        private float startDelay = 2;
        private bool started = false;

        private float statsIncTimer;

        private bool isDead;
        private float endDelay = 3;

        public float Health {
            get {
                return _health;
            }
            set {
                float def = value - _health;
                // Death() runs before the clamp, once: further hits on a dead player do not call it
                // again.
                if (value <= 0 && !isDead) {
                    Death();
                }
                _health = Mathf.Clamp(value, 0, maxHealth);
                relativeHeath = _health / maxHealth;
                Game.Instance.healthBar.fillAmount = relativeHeath;
                Game.Instance.healthBarHighlight.SetActive(relativeHeath < 0.3f);
                Game.Instance.healthBarTweener.Enabled = relativeHeath < 0.3f;

                if (def < 0) {
                    // Each hit raises the overlay alpha by five times the lost fraction of
                    // maxHealth, kept between a floor of 0.5 minus the health fraction and 1. With
                    // maxHealth 100, a drop from 30 to 20 adds 0.5, and the floor becomes 0.3.
                    redRectAlpha = Mathf.Clamp(redRectAlpha - (def / maxHealth * 5), Mathf.Max(0, 0.5f - relativeHeath), 1);
                    Game.Instance.redRect.color = new Color(1, 1, 1, redRectAlpha);
                }
            }
        }
        public float Satiety {
            get {
                return _satiety;
            }
            set {
                _satiety = Mathf.Clamp01(value);
                Game.Instance.satietyBar.fillAmount = _satiety;
                Game.Instance.satietyBarHighlight.SetActive(_satiety < 0.35f);
                Game.Instance.satietyBarTweener.Enabled = _satiety < 0.35f;
            }
        }

        void Awake() {
            Instance = this;
        }

        // Use this for initialization
        void Start() {
            Health = maxHealth;
            Satiety = 1;
            // The listeners are added here, so the HUD buttons only act once this component has
            // started. The attack button stays hidden until the start delay ends in Update.
            Game.Instance.attackButton.onClick.AddListener(Attack);
            Game.Instance.healthButton.onClick.AddListener(OnHealthButton);
            Game.Instance.satietyButton.onClick.AddListener(OnSatietyButton);
            enemiesLayerMask = 1 << zombieLayer;

            Game.Instance.attackButton.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update() {
            if (Game.Instance.state == Game.GameState.Game) {
                if (attackTimer >= 0) {
                    attackTimer -= Time.deltaTime;
                }

                if (!started) {
                    if (startDelay < 0) {
                        anim.Play("ShovelPick", -1, 0);
                        Game.Instance.attackButton.gameObject.SetActive(true);
                        started = true;
                    }
                    else {
                        startDelay -= Time.deltaTime;
                    }
                }

                // The tick fires once the timer passes one second, and the reset frame adds no
                // time, so ticks come a little over a second apart. Each tick restores about 0.44%
                // of maxHealth and removes 0.2/60 satiety, so a full satiety bar lasts about 300
                // ticks.
                if (statsIncTimer > 1 && !isDead) {
                    Health += 0.00444444f * maxHealth;
                    Satiety -= 0.2f / 60;
                    statsIncTimer = 0;
                }
                else {
                    statsIncTimer += Time.deltaTime;
                }

                UpdateRedRect(Time.deltaTime);
            }

            // Death has set the state to Action, which keeps time running while death plays out;
            // Destroy(this) removes only this component, not the player object.
            if (Game.Instance.state == Game.GameState.Action && isDead) {
                if (endDelay < 0) {
                    Game.Instance.Lose();
                    Destroy(this);
                }
                else {
                    endDelay -= Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Fades the overlay by 0.5 alpha per second, but never below max(0, 0.5 − health
        /// fraction): at 10% health it holds at 0.4, and above 50% it fades out fully.
        /// </summary>
        void UpdateRedRect(float deltaTime) {
            if (redRectAlpha > Mathf.Max(0, 0.5f - relativeHeath)) {
                redRectAlpha = Mathf.Clamp(redRectAlpha - deltaTime * 0.5f, Mathf.Max(0, 0.5f - relativeHeath), 1);
                Game.Instance.redRect.color = new Color(1, 1, 1, redRectAlpha);
            }
        }

        /// <summary>
        /// attackTimer counts down only in Update during the Game state, so pausing also stops the
        /// cooldown.
        /// </summary>
        public void Attack() {
            if (attackTimer < 0) {
                attackTimer = attackDelay;
                anim.Play("ShovelAttack", -1, 0);
            }
        }

        /// <summary>
        /// Sphere-casts forward from sphereForCast against zombieLayer only. A hit on an object
        /// with HitableObject deals damage scaled by 0.8–1.2 and plays hit_0, hit_1 or hit_2, since
        /// the integer Random.Range excludes 3; a miss plays the swing sound.
        /// </summary>
        public void HitTarget() {
            Ray ray = new Ray(sphereForCast.transform.position, sphereForCast.transform.forward);
            RaycastHit hit = new RaycastHit();
            if (Physics.SphereCast(ray, sphereForCast.radius, out hit, attackCastDistance, enemiesLayerMask)) {

                HitableObject o = hit.collider.gameObject.GetComponent<HitableObject>();
                if (o != null) {
                    o.GetHit(damage * Random.Range(0.8f, 1.2f));
                    UISounds.PlaySoundWithAudioSource("hit_" + Random.Range(0, 3));
                }
            }
            else {
                UISounds.PlaySound("attack");
            }
        }

        public void GetHit(float _damage) {
            Health -= _damage;
            UISounds.PlaySoundWithAudioSource("bag");
        }

        void Death() {
            Game.Instance.state = Game.GameState.Action;
            isDead = true;
            UISounds.PlaySound("death");
        }

        public void OnHealthButton() {
            Game.Instance.ShowAd(HealthCallbackhanler);
        }

        public void OnSatietyButton() {
            Game.Instance.ShowAd(SatietyCallbackhanler);
        }

        /// <summary>
        /// A finished ad refills health, and whatever the result, the state is set back to Game at
        /// the end.
        /// </summary>
        void HealthCallbackhanler(ShowResult result) {
            switch (result) {
                case ShowResult.Finished:
                    Game.Instance.state = Game.GameState.None;
                    Health = maxHealth;
                    break;
                case ShowResult.Skipped:
                case ShowResult.Failed:
                default:
                    break;
            }
            Game.Instance.state = Game.GameState.Game;
        }

        void SatietyCallbackhanler(ShowResult result) {
            switch (result) {
                case ShowResult.Finished:
                    Game.Instance.state = Game.GameState.None;
                    Satiety = 1;
                    break;
                case ShowResult.Skipped:
                case ShowResult.Failed:
                default:
                    break;
            }
            Game.Instance.state = Game.GameState.Game;
        }

        /// <summary>
        /// Satiety rises by 0.6 only when Eat() returns true, and the setter caps it at 1.
        /// </summary>
        void OnTriggerEnter(Collider other) {
            if (other.tag == "Food") {
                Food food = other.gameObject.GetComponent<Food>();
                if (food != null && food.Eat()) {
                    Satiety += 0.6f;
                    UISounds.PlaySound("food");
                }
            }
        }
    }
}
