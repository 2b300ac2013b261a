/*
 * Turns a desired world-space movement vector into rotation and animator input for a rigidbody
 * character, while the animator's root motion supplies the actual speed through OnAnimatorMove.
 * Zombie feeds it NavMeshAgent velocities, hides it while far from the player and calls Kill on
 * death.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Survival {
	public class ThirdPersonCharacter : MonoBehaviour {

        public NavMeshAgent agent { get; private set; }
        public bool isHidded { get; private set; }

        const float k_Half = 0.5f;

        Rigidbody m_Rigidbody;
        Animator m_Animator;

        bool m_IsGrounded;

        float m_OrigGroundCheckDistance;

        float m_TurnAmount;
        float m_ForwardAmount;
        float m_MoveAmount;

        Vector3 m_GroundNormal;

        float m_CapsuleHeight;
        Vector3 m_CapsuleCenter;
        CapsuleCollider m_Capsule;

        public SkinnedMeshRenderer skin;

        [SerializeField] float m_MovingTurnSpeed = 360;
        [SerializeField] float m_StationaryTurnSpeed = 180;
        [SerializeField] float m_JumpPower = 12f;
        [Range(1f, 4f)][SerializeField] float m_GravityMultiplier = 2f;
        [SerializeField] float m_MoveSpeedMultiplier = 1f;
        [SerializeField] float m_AnimSpeedMultiplier = 1f;
        [SerializeField] float m_GroundCheckDistance = 0.1f;


        void Awake() {
            m_Animator = GetComponent<Animator>();
            m_Rigidbody = GetComponent<Rigidbody>();
        }


		void Start () {
            agent = GetComponentInChildren<NavMeshAgent>();

            m_Capsule = GetComponent<CapsuleCollider>();
			m_CapsuleHeight = m_Capsule.height;
			m_CapsuleCenter = m_Capsule.center;

			// Physics may not rotate the body, so turning happens only through transform.Rotate in
			// ApplyExtraTurnRotation.
			m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			m_OrigGroundCheckDistance = m_GroundCheckDistance;
		}

        /// <summary>
        /// While hidden, the animator and skinned mesh are off, the rigidbody is kinematic and Move
        /// returns at once, so the character stays frozen in place.
        /// </summary>
        public void Hide() {
            isHidded = true;
            m_Animator.enabled = false;
            skin.enabled = false;
            m_Rigidbody.isKinematic = true;
        }

        public void Unhide() {
            isHidded = false;
            m_Animator.enabled = true;
            skin.enabled = true;
            m_Rigidbody.isKinematic = false;
        }

		public void Move(Vector3 move, bool crouch, bool jump) {
            if (isHidded) {
                return;
            }

			if (move.magnitude > 1f) {
				move.Normalize();
			}

			// In local space atan2(x, z) is the heading error in radians: input straight to the
			// right, (1, 0, 0), gives π/2 ≈ 1.57 with a forward amount of 0.
			move = transform.InverseTransformDirection(move);
			CheckGroundStatus();
			move = Vector3.ProjectOnPlane(move, m_GroundNormal);
			m_TurnAmount = Mathf.Atan2(move.x, move.z);
			m_ForwardAmount = move.z;

			m_MoveAmount = Mathf.Sqrt(move.x * move.x + move.z * move.z);

			ApplyExtraTurnRotation();

			if (m_IsGrounded) {
			} else {
				HandleAirborneMovement();
			}

			UpdateAnimator(move);
		}

		void UpdateAnimator(Vector3 move) {
			m_Animator.SetFloat("Move", m_MoveAmount, 0.1f, Time.deltaTime);
		}

		void HandleAirborneMovement() {
			Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
			m_Rigidbody.AddForce(extraGravityForce);
			m_GroundCheckDistance = m_Rigidbody.velocity.y < 0 ? m_OrigGroundCheckDistance : 0.01f;
		}

		void ApplyExtraTurnRotation() {
			// Lerp clamps the forward amount to 0–1, so the turn speed runs from 180 deg/s
			// standing to 360 deg/s moving; the 1.57 example turns about 283 degrees per second.
			float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
			transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
		}

		public void OnAnimatorMove() {
            if (m_IsGrounded && Time.deltaTime > 0) {
                // Converts the animator's root-motion displacement into a velocity while keeping
                // the rigidbody's vertical speed; the deltaTime check skips the division while
                // timeScale is 0.
                Vector3 v = (m_Animator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;
                v.y = m_Rigidbody.velocity.y;
                m_Rigidbody.velocity = v;
            }
        }


		void CheckGroundStatus() {
			m_IsGrounded = true;
        }

        /// <summary>
        /// Removes the agent, rigidbody, capsule and this component, but leaves the Animator and
        /// renderer in place.
        /// </summary>
        public void Kill() {
            Destroy(agent);
            Destroy(m_Rigidbody);
            Destroy(m_Capsule);
            Destroy(this);
        }
	}
}
