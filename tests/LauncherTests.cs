/*
 * Each test seeds settings.json through a second DataHandler, builds the scene with Start and
 * drives it line by line with Do. It then checks the widgets, the stored settings, files under the
 * game folder and the arguments java received. The engine's lists are static, so each phase or
 * test ends by playing zero seconds with Application.Quit. That clears the objects, coroutines and
 * posted callbacks before the next scene is built.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each job of the launcher, through the scene as the example builds and plays it. The profiles are served
// from a folder over file://, and a java that writes its arguments stands in for the game.
public class LauncherTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test gets its own folder and files.
	/// </summary>
	readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
	readonly string data, served, game;
	DataHandler settings;
	Scene scene;

	public LauncherTests()
	{
		data = dir + "/data";
		served = dir + "/served";
		// Per-profile game folders live here, and the modded-profile tests plant user files in
		// them before launching.
		game = data + "/Minecraft/profiles/";
		string root = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(root + "/stubs"))
		{
			root = Path.GetDirectoryName(root);
		}
		// Run asserts exit code 0, so a failing setup script fails the test right here.
		Run("bash", root + "/example/prepare.sh", data, served, new Uri(served).AbsoluteUri);
		Directory.CreateDirectory(dir + "/bin");
		// The fake java writes its arguments to args.txt, echoes them and exits with 1, an exit
		// the NeoForge test expects to see reported.
		File.WriteAllText(dir + "/bin/java", "#!/bin/sh\necho \"$@\" > " + dir + "/args.txt\necho \"$@\"\nexit 1\n");
		Run("chmod", "+x", dir + "/bin/java");
		// Prepending to the process-wide PATH makes the launcher's "java" resolve to the fake.
		Environment.SetEnvironmentVariable("PATH", dir + "/bin:" + Environment.GetEnvironmentVariable("PATH"));
		// Opens the same settings.json the scene will open. Assertions reopen the file to read
		// what the scene wrote.
		settings = new DataHandler(data + "/settings.json");
	}

	/// <summary>
	/// Quitting makes Play clear the static engine lists, so a leftover scene can't run into the
	/// next test.
	/// </summary>
	public void Dispose() => Engine.Play(0, Application.Quit);

	static void Run(string file, params string[] args)
	{
		var process = Process.Start(new ProcessStartInfo(file, string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false });
		process.WaitForExit();
		Assert.Equal(0, process.ExitCode);
	}

	LaunchController Start()
	{
		// Plays until both dropdowns are filled, then one more short round so work posted after
		// that also lands.
		scene = Scene.Build(data, served + "/profiles.json");
		Do("", () => scene.launcher.profilesDropdown.options.Count > 0 && scene.launcher.versionsDropdown.options.Count > 0);
		Do("", () => true);
		return scene.launcher;
	}

	// Does what a user does, then plays frames until the condition holds or the launcher quits; true when it quit.
	bool Do(string line, Func<bool> until)
	{
		var clock = Stopwatch.StartNew();
		// The line runs only in the first round, and later rounds pass null so it isn't repeated.
		Action input = () => scene.Do(line);
		while (clock.Elapsed.TotalSeconds < 20)
		{
			// Each round plays 0.05 s of frames, and until is checked only afterwards, so even a
			// condition that already holds costs one round.
			if (!Engine.Play(0.05f, input))
			{
				return true;
			}
			input = null;
			if (until())
			{
				return false;
			}
		}
		// A 20 s timeout returns false as if the condition held, leaving it to the caller's
		// asserts to catch the failure.
		return false;
	}

	static string[] Options(UnityEngine.UI.Dropdown d) => d.options.Select(o => o.text).ToArray();

	static string Selected(UnityEngine.UI.Dropdown d) => d.options[d.value].text;

	// What the game was started with; the launcher may close before java has written it.
	string Args
	{
		get
		{
			// Waits up to 100 × 100 ms, about 10 s. If the file never appears, ReadAllText throws.
			for (int i = 0; i < 100 && !File.Exists(dir + "/args.txt"); i++)
			{
				System.Threading.Thread.Sleep(100);
			}
			return File.ReadAllText(dir + "/args.txt");
		}
	}

	[Fact]
	public void StartUpListsPublicProfilesAndRestoresTheLastProfileAndVersion()
	{
		// Three phases share the files: a remembered public profile and version, then a remembered
		// private profile unlocked by its stored password, then an unreachable profile list.
		settings.SetString("lastProfile", "Vanilla");
		settings.SetString("lastVersion", "1.20.1");
		LaunchController lc = Start();
		Assert.Equal(new[] { "Vanilla", "Modpack", "NeoPack" }, Options(lc.profilesDropdown));
		Assert.Equal(new[] { "1.19.4", "1.20.1" }, Options(lc.versionsDropdown));
		Assert.Equal("1.20.1", Selected(lc.versionsDropdown));
		Engine.Play(0, Application.Quit);

		settings.SetString("Secret-pass", "letmein");
		settings.SetString("lastProfile", "Secret");
		lc = Start();
		Assert.Equal(new[] { "Vanilla", "Modpack", "Secret", "NeoPack" }, Options(lc.profilesDropdown));
		Assert.Equal("Secret", Selected(lc.profilesDropdown));
		Assert.True(lc.privDisplay.activeSelf);
		Engine.Play(0, Application.Quit);

		TextWriter stderr = Console.Error, log = new StringWriter();
		Console.SetError(log);
		// A missing profile list must leave the profiles empty, and standard error is captured to
		// check that the failure is handled without a NullReferenceException.
		scene = Scene.Build(data, served + "/missing.json");
		Do("", () => scene.launcher.versionsDropdown.options.Count > 0);
		Do("", () => true);
		Console.SetError(stderr);
		Assert.Empty(scene.launcher.profilesDropdown.options);
		Assert.DoesNotContain("NullReferenceException", log.ToString());
	}

	[Fact]
	public void UnlockingWithTheRightPasswordListsAndSelectsThePrivateProfile()
	{
		LaunchController lc = Start();
		// A wrong password leaves the panel open and the list unchanged.
		Do("password wrong", () => true);
		Assert.Equal(new[] { "Vanilla", "Modpack", "NeoPack" }, Options(lc.profilesDropdown));
		Assert.True(scene.main.passwordPanel.activeSelf);

		Do("password letmein", () => true);
		Assert.Equal("Secret", Selected(lc.profilesDropdown));
		Assert.False(scene.main.passwordPanel.activeSelf);
		Assert.Equal("", scene.passwordInput.text);
		// The right password is stored under the profile name plus "-pass".
		Assert.Equal("letmein", new DataHandler(data + "/settings.json").GetString("Secret-pass"));
	}

	[Fact]
	public void ChoosingAProfileSetsRamVersionChooserImageAndStoresIt()
	{
		// With RecordarRam at 1, a saved RAM value wins: NeoPack shows 5000, while Modpack, with
		// nothing saved, shows 4096.
		settings.SetInt("RecordarRam", 1);
		settings.SetString("NeoPack-RAM", "5000");
		// The renamed first profile, Modpack Lite, must not be mixed up with Modpack at index 1,
		// which still gets its own RAM and its lastProfile entry.
		File.WriteAllText(served + "/profiles.json", File.ReadAllText(served + "/profiles.json").Replace("\"Vanilla\"", "\"Modpack Lite\""));
		LaunchController lc = Start();
		Assert.Equal("2048", lc.ramInput.text);
		Assert.True(lc.versionsDropdown.transform.parent.gameObject.activeSelf);
		Assert.Same(scene.images.defaultImage, scene.images.rawimage.texture);

		// Waits until a downloaded image replaces the default image.
		Do("profile 1", () => scene.images.rawimage.texture != scene.images.defaultImage);
		Assert.Equal("4096", lc.ramInput.text);
		Assert.False(lc.versionsDropdown.transform.parent.gameObject.activeSelf);
		Assert.Equal("Modpack", new DataHandler(data + "/settings.json").GetString("lastProfile"));

		Do("profile 2", () => true);
		Assert.Equal("5000", lc.ramInput.text);
		Assert.Same(scene.images.defaultImage, scene.images.rawimage.texture);
	}

	[Fact]
	public void LaunchingAPlainVersionStartsJavaWithTheRamAndClosesTheLauncher()
	{
		LaunchController lc = Start();
		Do("version 1", () => true);
		Do("ram 1024", () => true);
		// Do returns true because the launcher quits after starting java. until is false, so only
		// quitting ends the wait.
		Assert.True(Do("launch", () => false));
		Assert.StartsWith("-Xmx1024m -cp", Args);
		Assert.Contains("--version 1.20.1 ", Args);
		Assert.True(lc.loadingBar.activeSelf);
		Assert.Equal("Vanilla 1.20.1", lc.profileTitle.text);
		Assert.Equal("1024", new DataHandler(data + "/settings.json").GetString("Vanilla-RAM"));

		File.Delete(dir + "/args.txt");
		Start();
		// A RAM field that isn't a number falls back to 2048, the value shown at start.
		Do("ram abc", () => true);
		Assert.True(Do("launch", () => false));
		Assert.StartsWith("-Xmx2048m -cp", Args);
	}

	[Fact]
	public void LaunchingAModdedProfileInstallsItOnceKeepingTheUsersOptions()
	{
		// The old mod must be replaced by the pack's mod, while options.txt and optionsof.txt keep
		// the user's contents.
		Directory.CreateDirectory(game + "Modpack/mods");
		File.WriteAllText(game + "Modpack/mods/old.jar", "");
		File.WriteAllText(game + "Modpack/options.txt", "mine");
		File.WriteAllText(game + "Modpack/optionsof.txt", "mine too");
		Start();
		Do("profile 1", () => true);
		Assert.True(Do("launch", () => false));
		Assert.Equal(new[] { "Modpack-mod.jar" }, Directory.GetFiles(game + "Modpack/mods").Select(Path.GetFileName));
		Assert.Equal("mine", File.ReadAllText(game + "Modpack/options.txt"));
		Assert.Equal("mine too", File.ReadAllText(game + "Modpack/optionsof.txt"));
		Assert.Equal("1.0", new DataHandler(data + "/settings.json").GetString("Modpack"));
		Assert.Contains("--version 1.20.1-forge-47.2.0 ", Args);

		File.Delete(dir + "/args.txt");
		// With the zip moved away, the launch still works, so a pack already installed at the
		// stored version isn't fetched again.
		File.Move(served + "/Modpack.zip", dir + "/Modpack.zip");
		Start();
		Do("profile 1", () => true);
		Assert.True(Do("launch", () => false));
		Assert.Contains("--version 1.20.1-forge-47.2.0 ", Args);

		File.Move(dir + "/Modpack.zip", served + "/Modpack.zip");
		// A newer profileVersion in the served list brings a reinstall, and the stored version
		// follows it.
		File.WriteAllText(served + "/profiles.json", File.ReadAllText(served + "/profiles.json").Replace("\"profileVersion\":\"1.0\"", "\"profileVersion\":\"1.0.1\""));
		Start();
		Do("profile 1", () => true);
		Assert.True(Do("launch", () => false));
		Assert.Equal("1.0.1", new DataHandler(data + "/settings.json").GetString("Modpack"));
	}

	[Fact]
	public void NeoForgeArgumentsArePatchedAndAQuickExitIsReported()
	{
		Directory.CreateDirectory(game + "NeoPack");
		File.WriteAllText(game + "NeoPack/options.txt", "mine");
		LaunchController lc = Start();
		Do("profile 2", () => true);
		// This launch must not quit: Do waits for the status title ERROR that follows the fake
		// java's exit code 1.
		Assert.False(Do("launch", () => lc.statusTitle.text == "ERROR"));
		Assert.Equal("renderDistance:12\n", File.ReadAllText(game + "NeoPack/options.txt"));
		string libraries = Path.GetFullPath(data + "/Minecraft/Main_Data/libraries");
		// Library paths are made absolute under Main_Data/libraries, with ";" between module path
		// entries.
		Assert.Contains("-p " + libraries + "/cpw/mods/bootstraplauncher/2.0.2/bootstraplauncher-2.0.2.jar;", Args);
		Assert.Contains("-DlibraryDirectory=" + libraries + " ", Args);
		Assert.Contains("--add-opens=java.base/java.lang.reflect=ALL-UNNAMED cpw.mods.bootstraplauncher.BootstrapLauncher", Args);
		Assert.EndsWith("--launchTarget forgeclient\n", Args);
		// The exit is written to neoforge_errors.txt in the data folder, the selection bar comes
		// back and the versions are listed again.
		Assert.StartsWith("EXIT CODE: 1", File.ReadAllText(data + "/neoforge_errors.txt"));
		Assert.True(lc.selectionBar.activeSelf);
		Do("", () => lc.versionsDropdown.options.Count > 0);
		Assert.Equal(new[] { "1.19.4", "1.20.1" }, Options(lc.versionsDropdown));
	}

	[Fact]
	public void AFailedProfileDownloadShowsTheError()
	{
		// With the pack's zip gone the download fails, so the launcher stays open and shows its
		// error text.
		File.Delete(served + "/Modpack.zip");
		Start();
		Do("profile 1", () => true);
		Assert.False(Do("launch", () => scene.main.errorPanel.activeSelf));
		Assert.Equal("Error al momento de descargar!", scene.main.errorText.text);
	}
}
