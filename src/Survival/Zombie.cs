/*
 * Runs each zombie's AI from FixedUpdate while the game is in the Game state. It measures the
 * distance to the player, hides or shows its ThirdPersonCharacter by range, and moves between
 * Wait, Chase and Attack. Within aggressionDistance it chases through the NavMeshAgent and then
 * starts swings through the animator; HitTarget deals the damage and EndHitting ends the swing and
 * sets a cooldown. At zero health Death removes the movement components, and the corpse is
 * destroyed once the player is far enough away.
 */
using UnityEngine;

namespace Survival {
    public class Zombie : MonoBehaviour, HitableObject {
        public enum ZombieAIState {
            None,
            Wait,
            Walk,
            Chase,
            Attack,
            Eating,
            Death
        }

        private ZombieAIState state;
        public NavMeshAgent agent { get; private set; }
        public ThirdPersonCharacter character { get; private set; }

        private Animator m_Animator;

        public float maxHealth;
        private float _health;
        public float Health {
            get {
                return _health;
            }
            set {
                // Death runs on every set at or below zero, but GetHit ignores hits once the state
                // is Death, so hits trigger it only once.
                if (value <= 0) {
                    Death();
                }
                _health = Mathf.Clamp(value, 0, maxHealth);
            }
        }

        public float aggressionDistance;

        public float leaveDistance;

        private float attackDistanceMin;
        private float attackDistanceMax;

        public float destroyCorpseDistance;
        
        private bool isHitting;
        private Transform target;

        private float attackDelay = -1;

        public SkinnedMeshRenderer skin;
        public Texture[] skinTextures;

        void Start() {
            agent = GetComponentInChildren<NavMeshAgent>();
            character = GetComponent<ThirdPersonCharacter>();
            character.skin = skin;

            // The gap between the two ranges stops flicker: with a stoppingDistance of 1, the
            // zombie starts attacking inside 1.4 units and returns to chasing only beyond 1.8.
            attackDistanceMin = agent.stoppingDistance * 1.4f;
            attackDistanceMax = agent.stoppingDistance * 1.8f;

            // The agent moves the transform but does not turn it; facing comes from the
            // character's turn logic and from LookAt in the Attack state.
            agent.updateRotation = false;
            agent.updatePosition = true;
            m_Animator = GetComponent<Animator>();
            _health = maxHealth;
            state = ZombieAIState.Wait;
            // The integer overload of Random.Range excludes the upper bound, so the index is 0 to
            // Length − 1.
            skin.material.mainTexture = skinTextures[Random.Range(0, skinTextures.Length)];
        }
        
        void Update() {
            if (Game.Instance.state == Game.GameState.Game) {
                // The attack cooldown advances only in the Game state, so pausing stops it.
                if (attackDelay >= 0) {
                    attackDelay -= Time.deltaTime;
                }
            }

            if (transform.position.y < -5000) {
                Destroy(this.gameObject);
            }
        }
        
		void FixedUpdate () { 
			if (Game.Instance.state == Game.GameState.Game) {
                // −100 means no player is present; CheckPlayerForAttack needs a positive distance,
                // so no chase starts then.
                float dist = PlayerController.Instance != null ? Vector3.Distance(PlayerController.Instance.transform.position, transform.position) : -100;
                
                // Hide above 60 units and unhide below 50; the band stops toggling at the
                // boundary. Corpses are not hidden, so the Death state below still removes them.
                if (state != ZombieAIState.Death && !character.isHidded && dist > 60) {
                    character.Hide();
                }
                else if(character.isHidded && dist < 50) {
                    character.Unhide();
                }
                if (!character.isHidded) {

                    switch (state) {
                        case ZombieAIState.None:
                            character.Move(Vector3.zero, false, false);
                            break;
                        case ZombieAIState.Wait:
                            character.Move(Vector3.zero, false, false);
                            if (CheckPlayerForAttack(dist)) {
                                Chase(PlayerController.Instance.transform);
                            }
                            break;
                        case ZombieAIState.Walk:
                            character.Move(Vector3.zero, false, false);
                            if (CheckPlayerForAttack(dist)) {
                                Chase(PlayerController.Instance.transform);
                            }
                            break;
                        case ZombieAIState.Chase:
                            if (target != null) {
                                float d = Vector3.Distance(transform.position, target.position);
                                if (d < attackDistanceMin) {
                                    Attack(target);
                                }
                                // Each physics step re-targets the agent on the player's current
                                // position and passes its desired velocity to the character, which
                                // turns and animates toward it.
                                agent.SetDestination(PlayerController.Instance.transform.position);
                                character.Move(agent.desiredVelocity, false, false);
                            }
                            else {
                                Wait();
                            }
                            break;
                        case ZombieAIState.Attack:
                            character.Move(Vector3.zero, false, false);
                            if (target != null) {
                                transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
                            }
                            // Nothing else happens during a swing. Once isHitting is cleared, the
                            // zombie chases again if the target moved past attackDistanceMax,
                            // waits if the target has no HitableObject, or swings again once
                            // attackDelay has run out.
                            if (!isHitting) {
                                if (target != null) {
                                    float d = Vector3.Distance(transform.position, target.position);
                                    if (d > attackDistanceMax) {
                                        Chase(target);
                                    }
                                    else {
                                        if (attackDelay < 0) {
                                            HitableObject o = target.GetComponent<HitableObject>();
                                            if (o != null) {
                                                TryHit();
                                            }
                                            else {
                                                Wait();
                                            }
                                        }
                                    }
                                    character.Move(Vector3.zero, false, false);
                                }
                                else {
                                    Wait();
                                }
                            }
                            break;
                        case ZombieAIState.Eating:
                            break;
                        // A corpse stays until the player is at least destroyCorpseDistance away
                        // or gone.
                        case ZombieAIState.Death:
                            if (PlayerController.Instance != null) {
                                if (Vector3.Distance(PlayerController.Instance.transform.position, transform.position) >= destroyCorpseDistance) {
                                    Destroy(this.gameObject);
                                }
                            }
                            else {
                                Destroy(this.gameObject);
                            }
                            break;
                        default:
                            break;
                    }
                }
			}
		}

        bool CheckPlayerForAttack(float dist) {
            return (dist > 0 && dist < aggressionDistance);
        }
        
        public void GetHit(float _damage) {
            if (state != ZombieAIState.Death) {
                this.Health -= _damage;
            }
        }

        /// <summary>
        /// TryHit only starts the swing: damage comes later from HitTarget, and EndHitting clears
        /// isHitting and sets a random 1.5–3.5 s cooldown.
        /// </summary>
        void TryHit() {
            isHitting = true;
            m_Animator.SetBool("Hitting", true);
        }

        public void HitTarget() {
            if (target != null) {
                HitableObject o = target.GetComponent<HitableObject>();
                if (o != null) {
                    // Each landed hit deals a random 5–20 damage to the target.
                    o.GetHit(Random.Range(5f, 20f));
                }
            }
        }

        public void EndHitting() {
            isHitting = false;
            m_Animator.SetBool("Hitting", false);
            attackDelay = Random.Range(1.5f, 3.5f);
        }

        public void Wait() {
            state = ZombieAIState.Wait;
        }

        public void Walk() {
            state = ZombieAIState.Walk;
        }

        public void Chase(Transform _target) {
            target = _target;
            state = ZombieAIState.Chase;
        }

        public void Attack(Transform _target) {
            target = _target;
            state = ZombieAIState.Attack;
        }

        /// <summary>
        /// The animator flag is set before character.Kill, which leaves the Animator in place for
        /// the death animation.
        /// </summary>
        void Death() {
            m_Animator.SetBool("Death", true);
            character.Kill();
            state = ZombieAIState.Death;
        }
    }
}
