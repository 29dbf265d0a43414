/*
 * Moves the character with a CharacterController from cross-platform input. FixedUpdate rebuilds
 * horizontal motion each step from the axes, or from automoveSpeed during an AutoMove window. The
 * vertical speed carries over between steps, so gravity builds up. GroundDeal tracks landing and
 * takeoff and measures how far the platform underneath moved, adding that to the move. Update
 * handles jump and the Q-key punch.
 */
using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.CrossPlatformInput;
public class HeroPlayer : MonoBehaviour
{

    #region 初始化写的东西
    public enum PlayerState
    {
        stand,
        walk
    }

    public Animator animator;
    private CharacterController controller;
    private Vector3 moveDirection = Vector3.zero;
    public float speed = 6.0f;
    public float backSpeed = 1f;
    public float gravity = 20.0f;
    public Rigidbody rigibody;
    public Transform body;

    public PlayerState state = PlayerState.stand;
    public float forwardVelocity;

    /// <summary>
    /// While true, FixedUpdate ignores input speed; AutoMove sets it and AutoMoveOver clears it.
    /// </summary>
    private bool autoMove = false;
    private float automoveSpeed = 5;
    private float nowSpeed=0;
    #endregion

    #region 踩踏机制
    //是否在地面上
    public Transform groundTransform;
    /// <summary>
    /// Holds the previous step's grounded state, so GroundDeal can detect the moment of landing or
    /// takeoff.
    /// </summary>
    private bool isGround;
    public bool ishiter = true;
    //平台移动速度 目前仅用于判定是否给与初速度
    public Vector3 groundSpeed = Vector3.zero;
    /// <summary>
    /// The platform's position at the previous step; the difference from its current position gives
    /// groundSpeed as a per-step displacement.
    /// </summary>
    private Vector3 oldGroundPositionSave = Vector3.zero;
    #endregion

    #region 生命周期函数



    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        controller = GetComponent<CharacterController>();

    }


    // Update is called once per frame
    void Update()
    {
        //跳跃判定
        if (CrossPlatformInputManager.GetButtonDown("Jump"))
        {
            if (isGround)
            {
                // An upward speed of 5 with gravity 20 stops rising after 0.25 s.
                moveDirection.y = 5f;
                animator.SetTrigger("Jump");
                Debug.Log("Jump");

            }
        }


        if (Input.GetKeyDown(KeyCode.Q)&&ishiter)
        {
            animator.SetTrigger("Punch");
            //士爹转向玩家
            transform.DOLookAt(GameObject.Find("Hero 1").transform.position,0.5f).SetUpdate(UpdateType.Fixed);
            // Target is "Hero 1" plus 0.8 units back toward this character, so it stops 0.8 units
            // short.
            transform.DOMove(GameObject.Find("Hero 1").transform.position+(transform.position - GameObject.Find("Hero 1").transform.position).normalized*0.8f, 0.5f).SetUpdate(UpdateType.Fixed); 
        }
    }
    void FixedUpdate()
    {
        float forward = CrossPlatformInputManager.GetAxis("Vertical");
        float right = CrossPlatformInputManager.GetAxis("Horizontal");
        if (forward < 0)
        {
            // Mirrored steering when backing: right input with negative vertical turns left.
            right = -right;
        }
        // Only the vertical component carries over between steps.
        moveDirection = new Vector3(0, moveDirection.y, 0);

        if (forward > 0)
        {
            // Default values give 6 at full forward input and -1 at full backward input.
            nowSpeed = forward* speed;
        }
        else
        {
            nowSpeed = forward * backSpeed;
        }
        // Yaw turns at up to 100 degrees per second at full horizontal input.
        transform.Rotate(0, right * 100 * Time.deltaTime, 0);



        //不是自动移动状态
        if (!autoMove)
        {
            moveDirection += transform.forward * nowSpeed;
        }
        else
        {
            moveDirection += transform.forward * automoveSpeed;
        }

        // While grounded, falling speed is held at -1 so it does not keep building up.
        if (isGround&&moveDirection.y<=-1)
        {
            moveDirection.y = -1;
        }

        // Runs before Move so this step's platform displacement is included.
        GroundDeal();
        moveDirection.y -= gravity * Time.deltaTime;

        // groundSpeed has no deltaTime because it is already a distance per step.
        controller.Move(moveDirection * Time.deltaTime + groundSpeed);

        animator.SetFloat("Speed", nowSpeed);
        animator.SetFloat("HSpeed", moveDirection.y);
    }


    private void GroundDeal()
    {
        // 检测距离

        //点在地上
        if (controller.isGrounded)
        {
            //刚落地时赋值
            if (!isGround)
            {
                Debug.Log("DetectGournd");
                animator.SetBool("IsGround", controller.isGrounded);
                groundTransform = null;
                RaycastHit hit;
                // A 0.3-unit ray straight down finds the platform; with no hit, groundTransform
                // stays null and no platform motion is added.
                if (Physics.Raycast(transform.position, -transform.up, out hit, 0.3f))
                {
                    groundTransform = hit.collider.transform;
                    oldGroundPositionSave = groundTransform.position;
                 }
            }
           if(groundTransform)
            {
                // For example, a platform that moved from x=2 to x=2.1 adds 0.1 to this step's
                // move.
                groundSpeed = (groundTransform.position - oldGroundPositionSave);
                oldGroundPositionSave = groundTransform.position;
            }

        }
        //点不在地上
        else
        {
            //刚离开地面时赋值
            if (isGround)
            {
                animator.SetBool("IsGround", controller.isGrounded);

            }
            // In the air, no platform motion is carried.
            groundSpeed = Vector3.zero;

        }
        isGround = controller.isGrounded;
    }
    #endregion
    private void Punch(string type)
    {
        MasterAudio.PlaySound("Punch");
    }

    private void Punched(string type)
    {
        if (type == "Small" ) {
            animator.SetTrigger("Hited");
            // Small pushes back at 0.5 units/s for 0.2 s; Big pushes back for 1 s. Any type plays
            // the hurt sound.
            AutoMove(-0.5f, 0.2f);
        }
        if (type == "Big")
        {
            animator.SetTrigger("360SpinDeath");
            AutoMove(-0.5f, 1f);
        }

        MasterAudio.PlaySound("Hurted_Man");

    }

  


    public void AutoMove(float tmoveSpeed,float tkeepTime=0.1f)
    {
        autoMove = true;
        automoveSpeed = tmoveSpeed;
        // Cancelling first means a new call restarts the window instead of an older timer ending
        // it early.
        CancelInvoke("AutoMoveOver");
        Invoke("AutoMoveOver",tkeepTime);
    }
    void AutoMoveOver()
    {
        autoMove = false;

    }
    void ChangeState(PlayerState newState)
    {
    }




}
