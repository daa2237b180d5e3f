/*
 * Keyboard-controlled player. Each frame it applies a single jump, left/right speed and
 * colour-wave keys to its Rigidbody2D. It wraps horizontally at ±26. Landing re-arms the jump;
 * touching Bottom reloads the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class Player1 : MonoBehaviour {

    public float JumpSpeed;
    public float MoveSpeed;
    private int jumpCount;
    private float lastSwitchTime;
    public AudioClip JumpSound;
    public AudioClip MoveSound;
    public AudioClip WaveSound;
    public Sprite JumpSprite;
    public Sprite MoveSprite;
    /// <summary>
    /// Receives the colour waves spawned by J, K and L at this player's position.
    /// </summary>
    public Background Background;
    /// <summary>
    /// Contact with this object restarts the active scene.
    /// </summary>
    public GameObject Bottom;

    public Player1()
    {
        JumpSpeed = 10f;
        MoveSpeed = 10f;
    }

    // Use this for initialization
    void Start () {
		GetComponent<Rigidbody2D>().freezeRotation = true;
	}
	
	// Update is called once per frame
	void Update () {
		Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
		// Only x is always overwritten; y keeps the physics value unless a jump replaces it.
		Vector2 speed = rigidbody.velocity;

		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.W))
		{
			// jumpCount counts jumps since landing, so only one jump is allowed until the next
			// landing.
			if (jumpCount < 1)
			{
				speed.y = JumpSpeed;
				++jumpCount;
				AudioSource aud1 = GetComponent<AudioSource>();
				aud1.PlayOneShot(JumpSound);
				GetComponent<SpriteRenderer>().sprite = JumpSprite;
			}
		}

		// Left is checked first, so holding both directions moves left.
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
		{
			speed.x = -MoveSpeed;
		}
		else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey (KeyCode.D))
		{
			speed.x = MoveSpeed;
		}
		else
		{
			speed.x = 0f;
		}
		
		rigidbody.velocity = speed;
		// The sprite is flipped only while moving right.
		GetComponent<SpriteRenderer>().flipX = (speed.x > 0f);
		// The footstep sound plays only on the ground and only when no clip is already playing, so
		// it doesn't overlap itself.
		if (jumpCount == 0 && speed.x != 0)
		{
			AudioSource aud = GetComponent<AudioSource>();
			if (!aud.isPlaying)
			{
				aud.PlayOneShot(MoveSound);
			}

		}
		// A 0.2 s cooldown between waves; within one frame J wins over K, and K over L.
		if ((lastSwitchTime + 0.2) < Time.time)
		{
			if (Input.GetKeyDown(KeyCode.J))
			{
				lastSwitchTime = Time.time;
				Background.SetRed(transform);
				AudioSource aud = GetComponent<AudioSource>();
				aud.PlayOneShot(WaveSound);
			}
			else if (Input.GetKeyDown(KeyCode.K))
			{
				lastSwitchTime = Time.time;
				Background.SetYellow(transform);
				AudioSource aud = GetComponent<AudioSource>();
				aud.PlayOneShot(WaveSound);
			}
			else if (Input.GetKeyDown(KeyCode.L))
			{
				lastSwitchTime = Time.time;
				Background.SetBlue(transform);
				AudioSource aud = GetComponent<AudioSource>();
				aud.PlayOneShot(WaveSound);
			}
		}
		// Crossing ±26 wraps to the opposite edge. The new Vector3 sets z to 0.
		if (transform.position.x < -26)
		{
			transform.position = new Vector3(26, transform.position.y);
		}
		if (transform.position.x > 26)
		{
			transform.position = new Vector3(-26, transform.position.y);
		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		// Only contacts with negative relative y velocity re-arm the jump and restore the move
		// sprite; other contacts leave jumpCount as it is.
		if (collision.relativeVelocity.y < 0)
		{
			jumpCount = 0;
			GetComponent<SpriteRenderer>().sprite = MoveSprite;
		}
		if (collision.gameObject == Bottom)
		{
			int index = SceneManager.GetActiveScene().buildIndex;
            SceneManager.LoadScene(index);
		}
	}
}
