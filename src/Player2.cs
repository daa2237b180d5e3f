/*
 * Joystick-controlled counterpart of the keyboard player. JKey jumps once per landing. The
 * joystick's horizontal axis sets the speed, and three buttons spawn red, blue or yellow waves
 * after a 0.2 s cooldown. It wraps at ±26 and restarts the scene on touching Bottom.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class Player2 : MonoBehaviour {
    public float JumpSpeed;
    public float MoveSpeed;
    private int jumpCount;
    private float lastSwitchTime;
    public AudioClip JumpSound;
    public AudioClip MoveSound;
    public AudioClip WaveSound;
    public Sprite JumpSprite;
    public Sprite MoveSprite;
    public Background Background;
    public GameObject Bottom;
    /// <summary>
    /// Button bindings are public fields; the constructor sets defaults of joystick 1 buttons 0–3.
    /// </summary>
    public KeyCode JKey;
    public KeyCode RKey;
    public KeyCode BKey;
    public KeyCode YKey;

    public Player2()
    {
        JumpSpeed = 10f;
        MoveSpeed = 10f;

        JKey = KeyCode.Joystick1Button0;
        RKey = KeyCode.Joystick1Button1;
        BKey = KeyCode.Joystick1Button2;
        YKey = KeyCode.Joystick1Button3;
    }


    // Use this for initialization
    void Start () {
		GetComponent<Rigidbody2D>().freezeRotation = true;

		// Logs the bindings in use, which may differ from the defaults if set on the component.
		print(JKey);
		print(RKey);
		print(BKey);
		print(YKey);
	}
	
	// Update is called once per frame
	void Update () {
		Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
		// y is kept from physics unless the jump overrides it; x is always replaced by the axis
		// value.
		Vector2 speed = rigidbody.velocity;

		if (Input.GetKeyDown(JKey))
		{
			// Allows one jump until a qualifying landing resets jumpCount to 0.
			if (jumpCount < 1)
			{
				speed.y = JumpSpeed;
				++jumpCount;
				AudioSource aud1 = GetComponent<AudioSource>();
				aud1.PlayOneShot(JumpSound);
				GetComponent<SpriteRenderer>().sprite = JumpSprite;
			}
		}

		// The joystick's own horizontal axis is scaled by MoveSpeed, so analog input gives partial
		// speed. Player1's keys are not mapped to this axis.
		speed.x = Input.GetAxis("Joystick1 Horizontal") * MoveSpeed;

		// Flipped only for positive axis values; zero or negative leaves it unflipped.
		GetComponent<SpriteRenderer>().flipX = (speed.x > 0f);
		// Any nonzero axis value, even a small analog tilt, plays the footstep when grounded and
		// silent.
		if (jumpCount == 0 && speed.x != 0)
		{
			AudioSource aud = GetComponent<AudioSource>();
			if (!aud.isPlaying)
			{
				aud.PlayOneShot(MoveSound);
			}

		}

		rigidbody.velocity = speed;

		// Cooldown shared by all three wave buttons; RKey is checked before BKey, then YKey.
		if ((lastSwitchTime + 0.2) < Time.time)
		{
			if (Input.GetKeyDown(RKey))
			{
				lastSwitchTime = Time.time;
				Background.SetRed(transform);
				AudioSource aud = GetComponent<AudioSource>();
				aud.PlayOneShot(WaveSound);
			}
			else if (Input.GetKeyDown(BKey))
			{
				lastSwitchTime = Time.time;
				Background.SetBlue(transform);
				AudioSource aud = GetComponent<AudioSource>();
				aud.PlayOneShot(WaveSound);
			}
			else if (Input.GetKeyDown(YKey))
			{
				lastSwitchTime = Time.time;
				Background.SetYellow(transform);
				AudioSource aud = GetComponent<AudioSource>();
				aud.PlayOneShot(WaveSound);
			}
		}

		// Wraps to the far edge at ±26; z becomes 0 from the two-argument Vector3.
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
		// Same landing rule as the keyboard player: only negative relative y velocity resets the
		// jump and sprite.
		if (collision.relativeVelocity.y < 0)
		{
			jumpCount = 0;
			GetComponent<SpriteRenderer>().sprite = MoveSprite;
		}
		// Reloads by the active build index, restarting the current level.
		if (collision.gameObject == Bottom)
		{
			int index = SceneManager.GetActiveScene().buildIndex;
            SceneManager.LoadScene(index);
		}
	}
}
