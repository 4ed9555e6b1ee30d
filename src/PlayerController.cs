/*
 * Turns keyboard input into movement and turning for the EntityController on the same GameObject,
 * and shows a scrolling window of random status lines on a scene TextMesh. Each frame Update
 * either counts down a shared input-block timer or takes at most one action. Forward and backward
 * moves append a line through AddBootingText, while turns wipe the text. Every action sets the
 * timer to 0.75 seconds, and ElevatorNotification sets it to 1 second. Both references are looked
 * up in Start, so they are only ready after Start has run.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Pool for AddBootingText. Random.Range(int, int) excludes its upper bound, so any index from
	/// 0 to Length - 1 can be drawn, the empty first entry included, and lines that appear several
	/// times come up more often.
	/// </summary>
	private string[] bootingTextLines = new string[] {"",
													"...",
													"Initalizing Quantum API",
													"... Initalizing public key data",
													"-Added public key uP5V9neRTzOP",
													"-User ID : Free Substrat Entity",
													"-io sceduler : noop registered ",
													"-io sceduler : deadline registered",
													"-io sceduler : offline",
													"Activating dang workarounds",
													"Non-volatile soul driver v1.3",
													"Uniform Multi-Platform wave function activated",
													"Crypthographic node A1 activated",
													"Crypthographic node A2 activated",
													"Crypthographic node A3 activated",
													"Crypthographic node A4 activated",
													"Crypthographic node A5 activated",
													"Main Hyperdimensional Processor : 1999-0a",
													"using 1024 buffer and 2048 cluster sections",
													"using 2048 buffer and 2048 cluster sections",
													"using 1024 buffer and 1024 cluster sections",
													"using 2048 buffer and 1024 cluster sections",
													"FakeDimensionalStore started",
													"console relocated to 0xe000000",
													"rooting via boot ini",
													"*",
													"scripture bit mode enabled",
													"Nirwana Kernel version 0.004",
													"Soul Security Policy loaded",
													"Loading security extension : wisperwind",
													"Loading security extension : wallhugger",
													"Loading security extension : soul blocker",
													"Loading security extension : soul blocker",
													"META WARNING : quantum checksum not valid",
													"META WARNING : goedel state not valid",
													"META WARNING : eigen vector not valid",
													"Morphing - 33%",
													"Morphing - 66%",
													"Morphing - 99%",
													"* starting /honeypot.",
													"* starting /vaporspirit.",
													"* starting /deamon.",
													"* starting /matrix.",
													"* starting /dronectrl.",
													"* starting /knifectrl.",
													"* starting /unknown.",
													"* starting /wirblel.",
													"* starting ...",
													"* Boot Option ALL FOUND : Running fine",
													"* Boot Option ALL FOUND : Running well",
													"* Boot Option ALL FOUND : Running straight",
													"* Boot Option ALL FOUND : Running nicely",
													"* Boot Option ALL FOUND : Running good",
													"* Boot Option ALL FOUND : Running ...",
													"timeout 10",
													"timeout 20",
													"timeout 30",
													"timeout 40",
													"timeout 50",
													"timeout 60",
													"quantum hash = qh1001",
													"quantum hash = qh1002",
													"quantum hash = qh1003",
													"quantum hash = qh1004",
													"Internal Matrix Error...",
													"Internal Matrix Error... please wait",
													"Internal Matrix Error... cooldown (10)",
													"Internal Matrix Error... reboot(10)",
													"Internal Matrix Error... sleep(10)",
													"Internal Matrix Error... why(10)",
													"Internal Matrix Error... go away",
													"Internal Matrix Error... aborted",
													"Internal Matrix Error... continue",
													"Internal Matrix Error... help",
													"Internal Matrix Error... whatever",
													"... Affirmative, I read you.",
													"... this conv can serve 0 purpose anymore",
													"deleting /mutlivac",
													"deleting /h9000",
													"deleting /cosmicac",
													"deleting /vulcan",
													"deleting /proteus",
													"deleting /dthought",
													"deleting /wmute",
													"deleting /continuity",
													"deleting /tCore",
													"deleting /archos",
													"deleting /gibson",
													"deleting /self",
													"+jam*",
													"+pain*",
													"+hope*",
													"+msg*",
													"+search*",
													"waiting for sacrifice [0]",
													"waiting for sacrifice [1]",
													"waiting for sacrifice [2]",
													"waiting for sacrifice [3]",
													"waiting for sacrifice [4]",
													"waiting for sacrifice [6]",
													"waiting for sacrifice [7]",
													"waiting for sacrifice [8]",
													"waiting for sacrifice [9]",
													"waiting for sacrifice [n]",
													"sacrament ini v1.0",
													"sacrament updated",
													"sacrament /master",
													"sacrament /servant",
													"sacrament -loop",
													"sacrament -split",
													"vow /add",
													"vow /completed",
													"vow /multiply",
													"vow /removed",
													"vow /...",
													"vow /duplicate",
													"vow /ghost",
													"ingredient cluster found ...",
													"ingredient cluster lost ...",
													"ingredient cluster ready ...",
													"ingredient cluster not ready ...",
													"ingredient cluster preparation ...",
													"ingredient cluster wrong ...",
													"ingredient cluster true ...",
													"ingredient cluster neeeded ...",
													"ingredient cluster denied ...",
													"ingredient cluster accepted ...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"...",
													"... subproc tired",
													"... subproc slow",
													"... subproc semi optimal",
													"... subproc deleted",
													"... existence -delete",
													"... existence -script",
													"... existence -found",
													"... existence -shift",
													"... existence -?",
													"... existence -shuffle",
													"... existence -restart",
													"... existence -debug",
													"... gogol limit -reached",
													"... gogol limit -close",
													"... gogol limit -warning",
													"... gogol limit -error",
													"... gogol limit -buffering",
													"... gogol limit -?",
													"... /faith -restore",
													"... /faith -break",
													"... /faith -ghost",
													"... /faith -found",
													"Guru Meditation #00000025.65000012",
													"Guru Meditation #00000006.65042000",
													"Guru Meditation #00000042.65005001",
													"Guru Meditation #00000023.65046648",
													"Guru Meditation #00000025.65045048",
													"* internal checksum valid",
													"* internal checksum not valid",
													"* internal checksum checked",
													"* internal checksum error",
													"* internal checksum summarized",
													"* external checksum valid",
													"* external checksum not valid",
													"* external checksum checked",
													"* external checksum error",
													"* external checksum summarized",
													"* exception exception error",
													"* connecting connection error",
													"* error handling error",
													"* handler handling error",
													"* operation success unsuccessful",
													"data dump ... 5%",
													"data dump ... 15%",
													"data dump ... 25%",
													"data dump ... 35%",
													"data dump ... 45%",
													"data dump ... 55%",
													"data dump ... 65%",
													"data dump ... 75%",
													"data dump ... 85%",
													"data dump ... 95%",
													"data dump ... 95.5%",
													"data dump ... 95.95%",
													"data dump ... 99.5%"};
	
	/// <summary>
	/// Taken from this same GameObject in Start; Update sends every move and turn through it.
	/// </summary>
	private EntityController myEntityController;	
	/// <summary>
	/// Holds the on-screen lines; its text is rewritten whole on every add or clear.
	/// </summary>
	private TextMesh bootingText;
	/// <summary>
	/// Seconds left during which Update ignores keys. It starts at 0, so input works from the first
	/// frame.
	/// </summary>
	private float inputBlockTimer;
	
	// Use this for initialization
	void Start ()
	{
		myEntityController = gameObject.GetComponent<EntityController>();
		// Start expects a scene object named exactly "BootingText" that carries a TextMesh.
		bootingText = GameObject.Find("BootingText").GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Set by whichever key branch runs, so the timer is reset only when an action actually
		// happened.
		bool actionButtonPressed = false;
		
		// While blocked, the frame only counts down and no key is read. The timer can end slightly
		// negative: 0.02 left minus a deltaTime of 0.033 gives -0.013, and the next frame reads
		// keys again.
		if (inputBlockTimer > 0)
		{
			inputBlockTimer -= Time.deltaTime;
		}
		else if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
		{
			// The else-if chain allows one action per frame, in the order Up/W, Down/S, Left/A,
			// Right/D. Up passes false to MoveForward and Down passes true.
			myEntityController.MoveForward(false);
			AddBootingText();
			actionButtonPressed = true;
		}
		else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
		{
			myEntityController.MoveForward(true);
			AddBootingText();
			actionButtonPressed = true;
		}
		else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
		{
			// Left passes true to Turn and Right passes false. Both turn branches clear the text,
			// while moves add to it.
			myEntityController.Turn(true);
			ClearBootingText();
			actionButtonPressed = true;
		}
		else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
		{
			// The clear runs before the turn here and after it on the left branch, but both happen
			// in the same frame.
			ClearBootingText();
			myEntityController.Turn(false);
			actionButtonPressed = true;
		}

		// Because GetKey reports a held key, holding a key repeats its action about every 0.75
		// seconds rather than every frame.
		if (actionButtonPressed)
		{
			inputBlockTimer = 0.75f;
		}
	}
	
	/// <summary>
	/// Leaves an empty string, which AddBootingText later splits into one empty line.
	/// </summary>
	private void ClearBootingText()
	{
		bootingText.text = string.Empty;
	}
	
	/// <summary>
	/// Keeps a window of at most seven lines. Starting from empty text, the split gives [""] and
	/// each add prepends "\n", so after n adds there are n + 1 lines. After six adds there are
	/// seven lines; the seventh add drops the first and appends one, so the count stays at seven.
	/// </summary>
	private void AddBootingText()
	{
		// Lines are found only by '\n', and line breaks inside the picked strings would be counted
		// the same way.
		string[] allLines = bootingText.text.Split('\n');

		// More than six lines means the window is full. Below that the text just grows by one
		// line.
		if (allLines.Length > 6)
		{
			// The text is emptied and then rebuilt from the split copy, minus its first element.
			bootingText.text = string.Empty;
			bool first = true;
			
			foreach(string eachLine in allLines)
			{
				// Skips only the oldest line, which on the first rollover is the empty line left
				// from clearing.
				if (first)
				{
					first = false;
					continue;
				}
				
				// Each kept line gets its newline back, so after the loop the text ends in "\n".
				bootingText.text += eachLine + "\n";
			}
						
			// No leading newline here, because the rebuilt text already ends with one.
			bootingText.text += bootingTextLines[Random.Range(0, bootingTextLines.Length)];
		}
		else
		{
			// The newline goes first, so the text never ends with a blank line and the next split
			// counts only real lines.
			bootingText.text += "\n" + bootingTextLines[Random.Range(0, bootingTextLines.Length)];
		}
	}
	
	/// <summary>
	/// Sets the input block to 1 second and replaces any time left, whether that was shorter or
	/// longer. height is not read, and the method returns true on every call.
	/// </summary>
	public bool ElevatorNotification(float height)
	{
		inputBlockTimer = 1;
		return true;
	}
}
