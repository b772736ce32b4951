/*
 * Moves the player sideways from the Horizontal input axis. Update reads input, drives the walking
 * animation, flips the sprite and times footstep sounds; FixedUpdate then applies the stored input
 * as velocity. SetCanMove lets other scripts block input, which zeroes movement and stops
 * footsteps.
 */
using UnityEngine;


//プレイヤーの動き
public class TokoMove : MonoBehaviour
{
    public float speed = 5.0f;

    private Rigidbody2D rb;
    private Animator animator;
    private SpriteRenderer sr;
    private float moveInput;
    private bool canMove = true; // ← 操作可能フラグ

    [Header("歩行音関連")]
    public AudioSource footstepSource;
    public AudioClip footstepClip;
    public float stepInterval = 0.4f;
    private float stepTimer = 0f;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();

        // AudioSourceが未割り当てなら自動追加
        if (footstepSource == null)
        {
            footstepSource = gameObject.AddComponent<AudioSource>();
        }
    }

    void Update()
    {
        // For keys, GetAxisRaw returns -1, 0 or 1, so with speed 5 the horizontal velocity is -5,
        // 0 or 5.
        moveInput = canMove ? Input.GetAxisRaw("Horizontal") : 0;

        // アニメーション切り替え
        animator.SetBool("isWalking", moveInput != 0);

        // スプライトの向きを変更
        if (moveInput > 0)
        {
            sr.flipX = false;
        }
        else if (moveInput < 0)
        {
            sr.flipX = true;
        }

        HandleFootsteps();
    }

    void FixedUpdate()
    {
        // 移動処理
        rb.velocity = new Vector2(moveInput * speed, rb.velocity.y);
    }

    void HandleFootsteps()
    {
        if (moveInput != 0)
        {
            stepTimer -= Time.deltaTime;
            if (stepTimer <= 0)
            {
                footstepSource.PlayOneShot(footstepClip);
                stepTimer = stepInterval;
            }
        }
        else
        {
            // Resetting to 0 makes the next walk play a step on its first moving frame, then one
            // every stepInterval seconds.
            stepTimer = 0f;
        }
    }

    // 外部から操作を有効化・無効化できるように
    public void SetCanMove(bool value)
    {
        canMove = value;
    }

    public void FaceRight()
    {
        GetComponent<SpriteRenderer>().flipX = false;
    }
}
