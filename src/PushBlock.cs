/*
 * Lets the player push a grabbed block. While player is set, FixedUpdate disables the player's
 * CharacterController, makes the block's Rigidbody non-kinematic, and sets its velocity from
 * Rewired player 0's movement axes along the player's right or forward direction. The player is
 * pinned at PlayerRelativePosition in local space each step. EndGrab undoes this: it re-enables
 * the controller, unparents the player, makes the block kinematic, clears OutsideControl and
 * clears player. It runs when LetGo is pressed or when backing up is blocked.
 */
using UnityEngine;

public class PushBlock : MonoBehaviour
{


    public Vector2 Movement = new Vector2();
    public Transform player;
    private string Horizontal = "Move Horizontal";
    private string Vertical = "Move Vertical";
    public string LetGo = "Interact";
    public ParticleSystem PushEffect;
    Rewired.Player p;

    public Transform VisualObject;
    public float ShakeMag;

    public AudioSource pushSound;

    public float MoveSpeed = 10;

    public Vector3 PlayerRelativePosition;

    public bool CanForward = true;
    public bool CanBack = true;
    public bool CanLateral = true;

    void Awake()
    {
        p = Rewired.ReInput.players.GetPlayer(0);
    }
    // Use this for initialization
    void Start()
    {
        pushSound = GetComponent<AudioSource>();
    }

    void FixedUpdate()
    {
        if (player != null)
        {
            player.GetComponent<CharacterController>().enabled = false;
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            // An axis must exceed twice the other to count, so diagonal input such as 0.6
            // horizontal and 0.5 vertical falls to the idle branch and stops the block.
            if (Mathf.Abs(p.GetAxis(Horizontal)) > Mathf.Abs(p.GetAxis(Vertical) * 2))
            {
                if (CanLateral)
                {
                    // Lateral pushes always run at full MoveSpeed in the stick's sign direction,
                    // while forward motion scales with the axis value.
                    GetComponent<Rigidbody>().velocity = (player.right * Mathf.Sign(p.GetAxis(Horizontal)) * MoveSpeed);
                    PushEffect.Play();
                    if (!pushSound.isPlaying)
                        pushSound.Play();
                    // Random sideways jitter of the visual child makes the block shake; the idle
                    // branch puts it back at the origin.
                    VisualObject.transform.localPosition = new Vector3(Random.Range(-ShakeMag, ShakeMag), 0, Random.Range(-ShakeMag, ShakeMag));
                }
            }
            else if (Mathf.Abs(p.GetAxis(Vertical)) > Mathf.Abs(p.GetAxis(Horizontal) * 2))
            {
                // && binds tighter than ||, so this reads as (pushing forward and forward allowed)
                // or (pulling back and back allowed).
                if (p.GetAxis(Vertical) > 0 && CanForward || Mathf.Sign(p.GetAxis(Vertical)) < 0 && CanBack)
                {
                    GetComponent<Rigidbody>().velocity = (player.forward * p.GetAxis(Vertical) * MoveSpeed);
                    player.GetComponentInChildren<Animator>().Play("PushForward");
                    if (!pushSound.isPlaying)
                        pushSound.Play();
                    PushEffect.Play();
                    VisualObject.transform.localPosition = new Vector3(Random.Range(-ShakeMag, ShakeMag), 0, Random.Range(-ShakeMag, ShakeMag));
                }
                else if (p.GetAxis(Vertical) < 0 && !CanBack)
                {
                    // Pulling back when backing is blocked releases the grab and returns at once,
                    // skipping the position pin and the LetGo check.
                    EndGrab();
                    if (pushSound.isPlaying)
                        pushSound.Stop();
                    return;
                }

            }
            else
            {
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                player.GetComponentInChildren<Animator>().Play("PushIdle");
                PushEffect.Stop();
                VisualObject.transform.localPosition = new Vector3(0, 0, 0);
            }

            // Re-applied every physics step so the player holds the stored offset while the block
            // moves.
            player.transform.localPosition = PlayerRelativePosition;

            if (p.GetButtonDown(LetGo))
            {
                EndGrab();
            }
        }
    }
    void EndGrab()
    {
        player.GetComponent<CharacterController>().enabled = true;
        player.transform.SetParent(null);
        gameObject.GetComponent<Rigidbody>().isKinematic = true;
        player.GetComponentInChildren<Animator>().Play("Idle");
        player.gameObject.GetComponent<ControlSwitcher>().OutsideControl = false;
        // Clearing player makes FixedUpdate skip all push logic from the next step.
        gameObject.GetComponent<PushBlock>().player = null;
        PushEffect.Stop();
    }
    public void SetPlayerPosition(Vector3 p)
    {
        PlayerRelativePosition = p;
    }
    public void StopMovement()
    {

    }
}
