// Plays the engine's part: builds the launcher's scene as the editor would, then plays frames for each
// line a user types on standard input, and prints what the screen shows.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
	/// <summary>
	/// Kept after Build so that Do and Screen reach the controllers and widgets directly instead of
	/// searching the objects.
	/// </summary>
	public MainController main;
	public LaunchController launcher;
	public ImageLoaderController images;
	public InputField passwordInput;
	public LightController light;
	public SCS sky;

	/// <summary>
	/// Each widget gets its own GameObject named after it, and AddComponent runs the component's
	/// Awake at once.
	/// </summary>
	static T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

	public static Scene Build(string dataPath, string profilesUrl)
	{
		// Set before any component is added, because MainController's Awake, run by AddComponent
		// below, builds its settings path from dataPath.
		Application.dataPath = dataPath;
		var scene = new Scene();
		var go = new GameObject("Launcher");
		scene.main = go.AddComponent<MainController>();
		go.AddComponent<LoginManager>();
		scene.images = go.AddComponent<ImageLoaderController>();
		scene.launcher = go.AddComponent<LaunchController>();

		LaunchController lc = scene.launcher;
		lc.profilesUrl = profilesUrl;
		lc.selectionBar = new GameObject("SelectionBar");
		lc.loadingBar = new GameObject("LoadingBar");
		// The loading bar starts hidden, and Screen reports the bar as loading only while it is
		// active.
		lc.loadingBar.SetActive(false);
		lc.loadingSlider = Make<Slider>("LoadingSlider");
		lc.percentageText = Make<Text>("Percentage");
		lc.statusTitle = Make<TMP_Text>("StatusTitle");
		lc.statusText = Make<Text>("StatusText");
		lc.profileTitle = Make<TMP_Text>("ProfileTitle");
		lc.profileDescription = Make<TMP_Text>("ProfileDescription");
		lc.profileCreator = Make<TMP_Text>("ProfileCreator");
		lc.privDisplay = new GameObject("Private");
		lc.ramInput = Make<InputField>("RAM");
		lc.versionsDropdown = Make<Dropdown>("Versions");
		// The versions dropdown needs a parent because Screen and the tests read whether the
		// chooser, that parent, is shown.
		lc.versionsDropdown.transform.parent = new GameObject("VersionChooser").transform;
		lc.profilesDropdown = Make<Dropdown>("Profiles");

		scene.images.rawimage = Make<RawImage>("ProfileImage");
		// A 1x1 placeholder that Screen tells apart from a downloaded image by reference, not by
		// content.
		scene.images.defaultImage = new Texture2D(1, 1);

		scene.main.passwordPanel = new GameObject("PasswordPanel");
		scene.main.passwordPanel.SetActive(false);
		scene.passwordInput = scene.main.passwordPanel.AddComponent<InputField>();
		scene.main.errorPanel = new GameObject("ErrorPanel");
		scene.main.errorPanel.SetActive(false);
		scene.main.errorText = Make<Text>("ErrorText");

		// The Light and the LightController share one GameObject, and Screen reads the intensity
		// through the controller's lucesita field.
		scene.light = Make<Light>("Light").gameObject.AddComponent<LightController>();
		scene.sky = Make<SCS>("Sky");
		// The sky's player and cloud speed are set here because Start and Update only run later,
		// inside Engine.Play.
		scene.sky.Player = new GameObject("Player").transform;
		scene.sky.Player.position = new Vector3(4, 2, 7);
		scene.sky.CloudsSpeed = 5;
		return scene;
	}

	// One thing a user does in the scene: profile N, version N, ram MB, password TEXT, launch.
	public void Do(string line)
	{
		// Splits into at most two parts so a password may contain spaces: "password a b" gives arg
		// "a b", and "launch" gives arg "".
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		// Any other word, including the empty line Main begins with, does nothing, so that pass
		// only plays frames.
		switch (words[0])
		{
			// int.Parse throws on "profile x". Under Engine.Play the exception is logged to
			// standard error and frames go on. The dropdown clamps an index past its options.
			case "profile": launcher.profilesDropdown.value = int.Parse(arg); break;
			case "version": launcher.versionsDropdown.value = int.Parse(arg); break;
			case "ram": launcher.ramInput.text = arg; break;
			// The panel is shown before addPassword, as when a user types into it. The tests
			// expect it hidden and the field emptied after a right password.
			case "password":
				main.passwordPanel.SetActive(true);
				passwordInput.text = arg;
				launcher.addPassword(passwordInput);
				break;
			case "launch": launcher.launchAsync(); break;
		}
	}

	/// <summary>
	/// Options are joined by spaces with the selected one in brackets: options A, B, C with value 1
	/// give "A [B] C".
	/// </summary>
	static string List(Dropdown d) =>
		string.Join(" ", d.options.Select((o, i) => i == d.value ? "[" + o.text + "]" : o.text));

	static string Shown(GameObject o) => o.activeSelf ? "shown" : "hidden";

	/// <summary>
	/// Builds a text snapshot of the widgets. The error text appears only while its panel is shown.
	/// </summary>
	public string Screen()
	{
		LaunchController lc = launcher;
		Texture image = images.rawimage.texture;
		return "Profiles: " + List(lc.profilesDropdown) + "\n" +
			"Versions: " + List(lc.versionsDropdown) + " (chooser " + Shown(lc.versionsDropdown.transform.parent.gameObject) +
			", private mark " + Shown(lc.privDisplay) + ")\n" +
			"RAM: " + lc.ramInput.text + "  Status: " + lc.statusTitle.text + " " + lc.statusText.text + " " + lc.percentageText.text + "\n" +
			"Profile: " + lc.profileTitle.text + " | " + lc.profileDescription.text + " | " + lc.profileCreator.text + "\n" +
			"Bar: " + (lc.loadingBar.activeSelf ? "loading" : "selection") +
			"  Image: " + (image == null ? "none" : image == images.defaultImage ? "default" : "downloaded") +
			"  Error: " + (main.errorPanel.activeSelf ? main.errorText.text : "") + "\n" +
			"Light: " + light.lucesita.intensity.ToString("0.00") + "  Sky: " + sky.transform.eulerAngles.y.ToString("0.0") + " deg\n";
	}

	static void Main(string[] args)
	{
		// args[0] becomes Application.dataPath and args[1] the profiles URL. A missing argument
		// throws before any frame.
		Scene scene = Build(args[0], args[1]);
		// The first pass runs with an empty line, so one second of frames plays with no input and
		// lets Start and the first loads finish before anything is printed. The loop ends at end
		// of input or on "quit".
		for (string line = ""; line != null && line.Trim() != "quit"; line = Console.ReadLine())
		{
			bool running = Engine.Play(1f, () => scene.Do(line.Trim()));
			Console.WriteLine(scene.Screen());
			// Play gives false once Application.Quit was called, for instance after a launch
			// starts the game. The last screen is still printed before leaving.
			if (!running)
			{
				break;
			}
		}
	}
}
