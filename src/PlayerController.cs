/*
 * Walks the player character toward a target x position and sets its animation. MoveTo picks a
 * direction, stores the target and shows a good or bad move effect with a sound. Each frame,
 * Update calls MoveKirie, which pushes the Rigidbody2D by moveAcceleration, jumps where a jump
 * check allows, and goes idle when blocked or once the target is passed; Update then caps
 * horizontal speed. The MovementCheckBehaviour CanMove flags block or allow each direction and
 * jump, and the collision callbacks keep isGrounded, which gates jumping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {

    public MovementCheckBehaviour rightMovementCheck;
    public MovementCheckBehaviour leftMovementCheck;
    public MovementCheckBehaviour rightJumpCheck;
    public MovementCheckBehaviour leftJumpCheck;

    public GameObject kirieModel;
    public GameObject starsObject;

    [Header("Effects")]
    public GameObject badMove;
    public GameObject goodMove;

    /// <summary>
    /// Set by OnCollisionStay2D and cleared by OnCollisionExit2D for any collider, so leaving one
    /// of two contacts still clears it until the next stay callback.
    /// </summary>
    private bool isGrounded;

    private bool isHappy;

    /// <summary>
    /// Counts down by frame time after a jump; a jump is possible only once it reaches zero or
    /// below.
    /// </summary>
    private float jumpTimer;
    /// <summary>
    /// The model's starting x scale, taken at Start; its sign is flipped to face left.
    /// </summary>
    private float localXscale;

    [Header("Movement Settings")]
    public float moveAcceleration = 20.0f;
    public float maxHorizontalSpeed = 3.0f;

    private MoveState moveState = MoveState.Idle;
    /// <summary>
    /// Holds the last moving state, so an idle player blocked on the side it last moved toward
    /// looks down.
    /// </summary>
    private MoveState lastState = MoveState.Idle;

    private Vector3 moveTargetLocation = Vector3.zero;

    private bool CanJump {
        get {
            return jumpTimer <= 0.0f && Grounded();
        }
    }


    [Header("Kirie Controls")]
    public float initialJumpSpeed = 3.0f;

    public float jumpCooldown = 0.5f;

    private int moveSFX = 3;

    // Use this for initialization
    void Start () {
        moveTargetLocation = transform.position;

        SetAnimationState(AnimationState.Idle);

        localXscale = kirieModel.transform.localScale.x;
    }
	
	// Update is called once per frame
	void Update () {
        Rigidbody2D girlBody = gameObject.GetComponent<Rigidbody2D>();

        MoveKirie();

        if (jumpTimer > 0.0f) {
            jumpTimer -= Time.deltaTime;
        }

		// Example: a velocity.x of -4.2 with a maximum of 3 becomes -3, and the y velocity is
		// kept.
		if (Mathf.Abs(girlBody.velocity.x) > maxHorizontalSpeed)
        {
            float directionSpeed = girlBody.velocity.x > 0.0f ? 1.0f : -1.0f;
            float cappedSpeed = directionSpeed * maxHorizontalSpeed;
            girlBody.velocity = new Vector2(cappedSpeed, girlBody.velocity.y);
        }

        // Happy takes priority, then the idle look-down or idle animation, and otherwise the
        // walking animation.
        if (isHappy) {
            SetAnimationState(AnimationState.Happy);
        } else if (moveState == MoveState.Idle) {

            if (!leftMovementCheck.CanMove && lastState == MoveState.MoveLeft) {
                SetAnimationState(AnimationState.LookDown);
            } else if (!rightMovementCheck.CanMove && lastState == MoveState.MoveRight) {
                SetAnimationState(AnimationState.LookDown);
            } else {
                SetAnimationState(AnimationState.Idle);
            }
        } else {
            lastState = moveState;
            SetAnimationState(AnimationState.Walking);
        }
        
        // The model is mirrored only while moving, so an idle player keeps facing the way it last
        // moved.
        if (moveState == MoveState.MoveLeft) {
            kirieModel.transform.localScale = new Vector3(-1.0f * localXscale, kirieModel.transform.localScale.y, kirieModel.transform.localScale.z);
        } else if (moveState == MoveState.MoveRight) {
            kirieModel.transform.localScale = new Vector3(localXscale, kirieModel.transform.localScale.y, kirieModel.transform.localScale.z);
        }

    }

    public bool Grounded ()
    {
        return isGrounded;
    }

    /// <summary>
    /// Adds to the current vertical velocity instead of setting it: -1 plus the default 3 gives 2.
    /// </summary>
    public void Jump()
    {
        if (CanJump)
        {
            jumpTimer = jumpCooldown;
            Rigidbody2D girlBody = gameObject.GetComponent<Rigidbody2D>();
            girlBody.velocity += new Vector2(0.0f, initialJumpSpeed);
        }
    }

    public void MoveTo(Vector3 moveDestination) {
        float currentXPosition = transform.position.x;
        float moveLocationX = moveDestination.x;

        // If the target x equals the current x, moveState keeps its previous value.
        if (moveLocationX > currentXPosition) {
            moveState = MoveState.MoveRight;
        }

        if (moveLocationX < currentXPosition) {
            moveState = MoveState.MoveLeft;
        }

        moveTargetLocation = moveDestination;

        // A blocked direction shows the bad-move effect, but the target is still stored, so
        // MoveKirie's idle branch starts moving once that side's check allows it.
        if (moveState == MoveState.MoveRight && !rightMovementCheck.CanMove) {
            Instantiate(badMove, moveTargetLocation, Quaternion.identity);
            SFXManager.instance.Play(SFX.FailedMove);
        }
        else if (moveState == MoveState.MoveLeft && !leftMovementCheck.CanMove) {
            Instantiate(badMove, moveTargetLocation, Quaternion.identity);
            SFXManager.instance.Play(SFX.FailedMove);
        } else
        { 
            Instantiate(goodMove, moveTargetLocation, Quaternion.identity);
            SFXManager.instance.PlayRandom(SFX.Move1, SFX.Move3);
            // Counts down 3, 2, 1, 0 and wraps back to 3 on each accepted move.
            moveSFX = moveSFX == 0 ? 3 : moveSFX - 1;
        }
    }

    private void MoveKirie() {
        Rigidbody2D girlBody = gameObject.GetComponent<Rigidbody2D>();
        
        // When idle, the player starts moving only if the target is more than 0.01 away on a side
        // that is open; otherwise horizontal velocity is zeroed, and a grounded player gets an
        // extra -0.5 downward push every frame.
        if (moveState == MoveState.Idle) {
            float currentXPosition = transform.position.x;
            float moveLocationX = moveTargetLocation.x;

            float epsilon = 0.01f;

            if (moveLocationX > currentXPosition + epsilon && rightMovementCheck.CanMove) {
                moveState = MoveState.MoveRight;
            } else if (moveLocationX < currentXPosition - epsilon && leftMovementCheck.CanMove) {
                moveState = MoveState.MoveLeft;
            } else
            {
                Vector2 newGirlVelocity = girlBody.velocity;
                newGirlVelocity.x = 0;

                girlBody.velocity = newGirlVelocity;

                if (Grounded()) {
                    girlBody.velocity += new Vector2(0, -0.5f);
                }
            }
        }

        // When blocked, the player goes idle and returns, keeping the target for the idle branch
        // to retry.
        if (moveState == MoveState.MoveLeft) {
            if (!leftMovementCheck.CanMove) {
                moveState = MoveState.Idle;
                return;
            }


            // When the jump check is set, Jump is called on every frame, but CanJump limits it to
            // grounded frames after the cooldown.
            if (leftJumpCheck.CanMove) {
                Jump();
            }

            float speedStep = -1.0f *  moveAcceleration * Time.deltaTime;
            girlBody.velocity += new Vector2(speedStep, 0.0f);

            // Once the target is behind the player, x is snapped to the target and horizontal
            // velocity is zeroed, so the player stops exactly on the target.
            if (moveTargetLocation.x > transform.position.x) {
                moveState = MoveState.Idle;
                transform.position = new Vector3(moveTargetLocation.x, transform.position.y, transform.position.z);
                Vector2 newGirlVelocity = girlBody.velocity;
                newGirlVelocity.x = 0;
                
                girlBody.velocity = newGirlVelocity;
            }
        }
        else if (moveState == MoveState.MoveRight)
        {
            if (!rightMovementCheck.CanMove) {
                moveState = MoveState.Idle;
                return;
            }


            if (rightJumpCheck.CanMove) {
                Jump();
            }

            float speedStep = 1.0f *  moveAcceleration * Time.deltaTime;
            girlBody.velocity += new Vector2(speedStep, 0.0f);

            if (moveTargetLocation.x < transform.position.x) {
                moveState = MoveState.Idle;
                transform.position = new Vector3(moveTargetLocation.x, transform.position.y, transform.position.z);
                Vector2 newGirlVelocity = girlBody.velocity;
                newGirlVelocity.x = 0;
                girlBody.velocity = newGirlVelocity;
            }
        }
    }

    private void OnCollisionStay2D(Collision2D other) {
        isGrounded = true;
    }
    
    private void OnCollisionExit2D(Collision2D other) {
        isGrounded = false;
    }

    /// <summary>
    /// The AnimationState value is sent to the Animator as an integer parameter of the same name.
    /// </summary>
    private void SetAnimationState(AnimationState setState) {
        kirieModel.GetComponent<Animator>().SetInteger("AnimationState", (int)setState);
    }

    public void PlayHappyAnimation() {
        StartCoroutine("ShowHappyToNormal");
    }

    /// <summary>
    /// The stars play once, and Update shows the happy animation for 0.5 seconds.
    /// </summary>
    IEnumerator ShowHappyToNormal () {
        isHappy = true;
        starsObject.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(0.5f);
        isHappy = false;
    }
}
