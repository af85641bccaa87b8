/*
 * Runs the launcher screen. Start fetches the profile list, fills profilesDropdown with the
 * profiles the user may see, and builds a launcher whose versions fill versionsDropdown. Update
 * resolves actualProfile and selectedVersion from the dropdowns each frame and saves choices
 * through the shared DataHandler when they change. launchAsync either downloads a profile zip
 * (Download, then extract, which calls launchAsync again) or rebuilds the launcher for the
 * selected profile's folder and starts the game, rewriting Java arguments for NeoForge.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

using SimpleJSON;

using CmlLib.Core;
using CmlLib.Core.VersionMetadata;
using CmlLib.Core.Downloader;
using CmlLib.Core.Auth;
using System.Threading.Tasks;
using System;
using System.IO.Compression;
using Newtonsoft.Json.Linq;

public class LaunchController : MonoBehaviour
{

	/// <summary>
	/// Shared settings store from MainController; keys used here are "lastVersion", "lastProfile",
	/// "RecordarRam", and per profile "&lt;name&gt;-pass", "&lt;name&gt;-RAM" and the bare name,
	/// which holds the installed profileVersion.
	/// </summary>
	private DataHandler data;

	private LoginManager LM;
	private MainController MC;

	private MinecraftPath path;
	private CMLauncher launcher;

	public GameObject selectionBar;
	public GameObject loadingBar;
	public Slider loadingSlider;
	public Text percentageText;
	public TMP_Text statusTitle;
	public TMP_Text profileTitle;
	public TMP_Text profileDescription;
	public TMP_Text profileCreator;
	public Text statusText;

	public GameObject privDisplay;

	public InputField ramInput;

	private Profiles actualProfile;


	private List<string> mc_versions = new List<string>();
	/// <summary>
	/// Names containing "forge" or "fabric"; kept out of the dropdown but checked by launchAsync
	/// when deciding whether to download.
	/// </summary>
	private List<string> mc_customVersions = new List<string>();
	private List<Profiles> profileList = new List<Profiles>();
	/// <summary>
	/// Dropdown names: profiles without a password plus those whose password was saved or entered.
	/// </summary>
	private List<string> profileList_String = new List<string>();


	public Dropdown versionsDropdown;
	public string selectedVersion = "1.18.2";

	public Dropdown profilesDropdown;
	public string selectedProfile="vanilla";
	private string profilesPath;
	private string dataPath;
	private string installPath;
	private string lastVersionStored;
	private string lastProfileStored;
	private string lastSelectedProfile;
	private string lastSelectedVersion;

	private string jsonString;

	public bool versionLoaded;
	public bool downloaded;

	public string profilesUrl = "https://api.jsonbin.io/v3/b/YOUR_BIN_ID/latest?meta=false";
	public string accessKey = "YOUR_ACCESS_KEY";

    void Start()
    {

		System.Net.ServicePointManager.DefaultConnectionLimit = 512;

		LM = this.GetComponent<LoginManager>();
		MC = this.GetComponent<MainController>();
		data = MC.data;
		lastVersionStored = data.GetString("lastVersion");
		lastProfileStored = data.GetString("lastProfile");

		loadingSlider.maxValue = 100.0f;
		loadingSlider.minValue = 0.0f;
		profilesPath = Application.dataPath + "/Minecraft/profiles/" + selectedProfile;
		dataPath = Application.dataPath + "/Minecraft/Main_Data";
		installPath = Application.dataPath + "/Minecraft";

		StartCoroutine(getProfiles(loaded =>
		{
			profilesDropdown.ClearOptions();
			foreach (Profiles p in profileList)
			{
				string password = data.GetString(p.name + "-pass");
				// Listed when the profile has no password or the one saved under "<name>-pass"
				// matches.
				if (p.password == null || p.password == password)
				{
					profileList_String.Add(p.name);
				}
			}

			profilesDropdown.AddOptions(profileList_String);

			foreach (Dropdown.OptionData option in profilesDropdown.options)
			{
				if (option.text.Equals(lastProfileStored))
				{
					profilesDropdown.value = profilesDropdown.options.IndexOf(option);
				}
			}
		}
			));

		versionsDropdown.ClearOptions();

		PreStartData();

    }

	/// <summary>
	/// Unlocks each profile whose password equals the typed text: saves it so Start lists the
	/// profile on later runs, adds the name to the dropdown if missing and selects it. If several
	/// share the password, the last one stays selected.
	/// </summary>
	public void addPassword(InputField input)
	{
		string password = input.text;
		foreach(Profiles p in profileList)
		{
			if(p.password == password)
			{
				data.SetString(p.name + "-pass", password);
				if (!profileList_String.Contains(p.name)){
					profileList_String.Add(p.name);
					profilesDropdown.ClearOptions();
					profilesDropdown.AddOptions(profileList_String);
				}
				MC.GoBack();
				profilesDropdown.value = profilesDropdown.options.FindIndex(x =>
				{
					return x.text.Equals(p.name);
				});
			}
		}
		input.text = null;
	}

	/// <summary>
	/// GetLaunch runs on a worker thread; the await resumes on Unity's main thread, where
	/// getVersions fills the dropdown from the launcher just built.
	/// </summary>
	async void PreStartData()
	{
		await Task.Run(() =>
		{
			GetLaunch();
		});
		getVersions();
	}

	private void Update()
	{

		if(actualProfile != null && actualProfile.password != null)
		{
			privDisplay.SetActive(true);
		} else
		{
			privDisplay.SetActive(false);
		}

		if (profilesDropdown.options.Count > 0)
		{
			selectedProfile = profilesDropdown.options[profilesDropdown.value].text;

			actualProfile = profileList.Find(profile =>
			{
				return profile.name.Equals(selectedProfile);
			});
		}

		if (actualProfile == null) return;

		// A profile without a fixed version lets the user pick one; one with a fixed version hides
		// the picker and forces it.
		if (versionsDropdown.options.Count > 0 && actualProfile.version == null)
		{
			versionsDropdown.gameObject.transform.parent.gameObject.SetActive(true);

			if (!versionLoaded)
			{
				foreach (Dropdown.OptionData option in versionsDropdown.options)
				{
					if (option.text.Equals(lastVersionStored))
					{
						versionsDropdown.value = versionsDropdown.options.IndexOf(option);
					}
				}
				versionLoaded = true;
			}

			selectedVersion = versionsDropdown.options[versionsDropdown.value].text;
		}
		else if (versionsDropdown.options.Count > 0 && actualProfile.version != null)
		{
			versionsDropdown.gameObject.transform.parent.gameObject.SetActive(false);
			selectedVersion = actualProfile.version;
			versionLoaded = false;
		}

		if (versionsDropdown.options.Count > 0 && lastSelectedVersion != selectedVersion) {
			updateLatestProfileOpen();
			lastSelectedVersion = selectedVersion;
		}

		if (selectedProfile != lastSelectedProfile)
		{
			lastSelectedProfile = selectedProfile;
			// GetInt gives 0 for a missing key, so saved RAM is used only when "RecordarRam" is
			// non-zero and "<name>-RAM" exists; e.g. RecordarRam 1 and "Survival-RAM" "4096" show
			// 4096, otherwise the profile's default ram.
			if(data.GetInt("RecordarRam") == 0 || data.GetString(actualProfile.name + "-RAM") ==null)
            {
				ramInput.text = actualProfile.ram.ToString();
			} else if(data.GetString(actualProfile.name + "-RAM") != null)
            {
				ramInput.text = data.GetString(actualProfile.name + "-RAM");
			}
			
			Debug.Log("Change was made");
			ImageLoaderController ilc = this.GetComponent<ImageLoaderController>();

			if (actualProfile.imageLink != null)
			{
				ilc.defineImage(actualProfile.imageLink);
			} else
			{
				ilc.defineImage("default");
			}
			updateLatestProfileOpen();
			// The next GetLaunch builds its launcher inside this profile's folder.
			profilesPath = Application.dataPath + "/Minecraft/profiles/" + selectedProfile;
		}
	}

	
	/// <summary>
	/// Game folder is per profile while versions, assets, libraries and runtime are shared under
	/// Main_Data, so a version downloaded once serves every profile. Each call replaces path and
	/// launcher and attaches fresh progress handlers.
	/// </summary>
	public void GetLaunch()
	{
		Debug.Log("trying to download minecraft vanilla");
			path = new MinecraftPath(profilesPath);

		path.Versions = dataPath + "/versions";
		path.Assets = dataPath + "/assets";
		path.Library = dataPath + "/libraries";
		path.Runtime = dataPath + "/runtime";
		launcher = new CMLauncher(path);

		// Shared by both closures: FileChanged writes it, ProgressChanged shows it; e.g. file 12
		// of 340 gives "(12 | 340) " plus the file type.
		string filesCount = "";

			launcher.FileChanged += (DownloadFileChangedEventArgs e) =>
			{
				filesCount = "(" + e.ProgressedFileCount + " | " + e.TotalFileCount + ") " + e.FileType;
			};

			launcher.ProgressChanged += (s, e) =>
			{
				loadingSlider.value = e.ProgressPercentage;
				percentageText.text = e.ProgressPercentage + "%";
				loadingSlider.gameObject.SetActive(true);
				percentageText.gameObject.SetActive(true);
				statusTitle.text = "DESCARGANDO";
				statusText.text = filesCount;
			};

		
    }

	/// <summary>
	/// Keeps release and custom versions only; names containing "forge" or "fabric", "neoforge"
	/// included, go to mc_customVersions and stay out of the dropdown, e.g. "1.20.1" is listed,
	/// "1.20.1-forge-47.1.0" is not.
	/// </summary>
	public async void getVersions()
	{
		Debug.Log("Obtaining Versions");
		versionsDropdown.ClearOptions();
		mc_versions.Clear();
		mc_customVersions.Clear();
		foreach (var item in await launcher.GetAllVersionsAsync())
		{
			if (item.MType == CmlLib.Core.Version.MVersionType.Release || item.MType == CmlLib.Core.Version.MVersionType.Custom)
			{
				if (item.Name.Contains("forge") || item.Name.Contains("fabric"))
				{
					mc_customVersions.Add(item.Name);
				}
				else
				{
					mc_versions.Add(item.Name);
				}
			}
		}

		versionsDropdown.AddOptions(mc_versions);
		Debug.Log("versions Obtained");
	}

	/// <summary>
	/// Saves the RAM field and fills the status panel, then either starts a profile download that
	/// ends by calling this method again, or builds and starts the game process.
	/// </summary>
	public async void launchAsync()
	{
		Debug.Log("Starting to Launch..");

		data.SetString(actualProfile.name + "-RAM", ramInput.text);

		string storedProfileVersion = data.GetString(actualProfile.name);
		// A never-downloaded profile has no stored version; "null" makes the download test below
		// pass.
		if (string.IsNullOrEmpty(storedProfileVersion))
		{
			storedProfileVersion = "null";
		}

		loadingSlider.gameObject.SetActive(false);
		percentageText.gameObject.SetActive(false);
		statusTitle.text = "CARGANDO";
		statusText.text = "Verificando Archivos";
		loadingSlider.value = 100;
		profileTitle.text = actualProfile.name;

		bool forgeBool = false;

		if (actualProfile.version != null && (actualProfile.version.Contains("forge") || actualProfile.version.Contains("fabric")))
		{
			forgeBool = true;
			profileTitle.text = actualProfile.name;
			profileDescription.text = actualProfile.description;
			profileCreator.text = actualProfile.creator;
			if (profileCreator.text == null)
			{
				profileCreator.text = "Valteto Studios";
			}
		}
		else
		{
			profileTitle.text = actualProfile.name + " " + selectedVersion;
			profileCreator.text = "Minecraft";
			profileDescription.text = "Esta es una version Standard de Minecraft";
		}

		loadingBar.SetActive(true);
		selectionBar.SetActive(false);

		// && binds tighter than ||: ((version not installed, or an installed custom version whose
		// stored profileVersion differs) and not downloaded) or stored contains "null". E.g. first
		// launch of a Forge profile: stored is "null", so it downloads. After extract stores
		// profileVersion and sets downloaded, the relaunch goes on to launch. Non-Forge profiles
		// launch either way.
		if (((!mc_customVersions.Contains(selectedVersion) && !mc_versions.Contains(selectedVersion)) ||
			(mc_customVersions.Contains(selectedVersion) && !actualProfile.profileVersion.Equals(storedProfileVersion))) &&
			downloaded == false || storedProfileVersion.Contains("null"))
		{
			if (forgeBool == true)
			{
				// Download and extract continue over later frames and call launchAsync again.
				StartCoroutine(Download(actualProfile.profileLink, installPath));
				return;
			}
		}

        // Rebuilds the launcher from the current profilesPath so the game runs in the selected
        // profile's folder.
        GetLaunch();
        updateLatestProfileOpen();

		MLaunchOption option = new MLaunchOption
		{
			MaximumRamMb = int.TryParse(ramInput.text, out int ram) ? ram : actualProfile.ram,
			Session = LM.session,
		};

		var process = await launcher.CreateProcessAsync(selectedVersion, option, true);

		bool isNeoForge = selectedVersion.ToLower().Contains("neoforge");

		if (isNeoForge)
		{
			string libDir = Path.GetFullPath(dataPath + "/libraries");

			string bootstrapLauncherPath = FindLibJar(libDir, "cpw/mods/bootstraplauncher");
			string secureJarHandlerPath = FindLibJar(libDir, "cpw/mods/securejarhandler");
			string jarjarPath = FindLibJar(libDir, "net/neoforged/JarJarFileSystems");
			string asmCommonsPath = FindLibJar(libDir, "org/ow2/asm/asm-commons");
			string asmUtilPath = FindLibJar(libDir, "org/ow2/asm/asm-util");
			string asmAnalysisPath = FindLibJar(libDir, "org/ow2/asm/asm-analysis");
			string asmTreePath = FindLibJar(libDir, "org/ow2/asm/asm-tree");
			string asmMainPath = FindLibJar(libDir, "org/ow2/asm/asm");

			string[] moduleJars =
			{
				bootstrapLauncherPath,
				secureJarHandlerPath,
				asmCommonsPath,
				asmUtilPath,
				asmAnalysisPath,
				asmTreePath,
				asmMainPath,
				jarjarPath
			};

			string modulePath = string.Join(";",
				moduleJars.Where(j => !string.IsNullOrEmpty(j)).Select(j => Path.GetFullPath(j)));

			string fullArgs = process.StartInfo.Arguments;

			fullArgs = fullArgs.Replace("${library_directory}", libDir);
			fullArgs = fullArgs.Replace("${classpath_is_module_path}", modulePath);

			string bootstrapMain = "cpw.mods.bootstraplauncher.BootstrapLauncher";
			if (!fullArgs.Contains("java.lang.reflect"))
			{
				fullArgs = fullArgs.Replace(
					bootstrapMain,
					"--add-opens=java.base/java.lang.reflect=ALL-UNNAMED " + bootstrapMain);
			}

			if (!fullArgs.Contains("--launchTarget"))
			{
				fullArgs += " --launchTarget forgeclient";
			}

			// Matches "-cp" and a run of quoted entries, each optionally followed by ';'; group 2
			// is that quoted block.
			var classpathMatch = System.Text.RegularExpressions.Regex.Match(
				fullArgs,
				@"(-cp\s+)((?:""[^""]*?"";?)+)");

			if (classpathMatch.Success)
			{
				string cpBlock = classpathMatch.Groups[2].Value;
				var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				var deduped = new List<string>();

				// Compares entries by full path ignoring case and keeps the first in its quoted
				// form; e.g. "a.jar";"b.jar";"A.JAR" becomes "a.jar";"b.jar".
				foreach (var entry in cpBlock.Split(';'))
				{
					if (string.IsNullOrWhiteSpace(entry)) continue;
					string normalized = Path.GetFullPath(entry.Trim('"'));
					if (seen.Add(normalized))
						deduped.Add(entry);
				}

				fullArgs = fullArgs.Replace(
					cpBlock,
					string.Join(";", deduped));
			}

			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.RedirectStandardError = true;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.Arguments = fullArgs;
		}

		statusTitle.text = "INICIANDO";
		statusText.text = "TODO HA SIDO DESCARGADO CORRECTAMENTE";
		loadingSlider.value = 100;

		try
		{
			process.Start();
		}
		catch (Exception ex)
		{
			Debug.LogError("[NeoForge] process.Start() fallo: " + ex.Message);
			File.WriteAllText(Application.dataPath + "/neoforge_errors.txt",
				"process.Start() EXCEPTION:\n" + ex);
			statusTitle.text = "ERROR";
			statusText.text = ex.Message;
			loadingBar.SetActive(false);
			selectionBar.SetActive(true);
			return;
		}

		if (isNeoForge)
		{
			// Blocks the main thread up to 5 seconds; a process exiting within that time counts as
			// a crash, and its exit code and redirected output go to neoforge_errors.txt.
			if (process.WaitForExit(5000))
			{
				string stdout = "";
				string stderr = "";
				try { stdout = process.StandardOutput.ReadToEnd(); } catch { }
				try { stderr = process.StandardError.ReadToEnd(); } catch { }

				string errPath = Application.dataPath + "/neoforge_errors.txt";
				File.WriteAllText(errPath,
					"EXIT CODE: " + process.ExitCode +
					"\n\n=== STDOUT ===\n" + stdout +
					"\n\n=== STDERR ===\n" + stderr);

				Debug.LogError("[NeoForge] Crasheo con exit code " + process.ExitCode + ". Revisa neoforge_errors.txt");
				statusTitle.text = "ERROR";
				statusText.text = "NeoForge crasheo. Revisa neoforge_errors.txt";
				loadingBar.SetActive(false);
				selectionBar.SetActive(true);
				return;
			}

			Debug.Log("[NeoForge] Arranco correctamente!");
		}

		MC.Close();
	}

	/// <summary>
	/// Searches the folder and its subfolders for the first .jar whose path lacks "-sources" and
	/// "-api", returning "" with a warning if the folder or jar is missing. GetFiles has no
	/// guaranteed order, so with several versions present the pick depends on the file system.
	/// </summary>
	private string FindLibJar(string libDir, string subPath)
	{
		string dir = Path.GetFullPath(Path.Combine(libDir, subPath.Replace('/', Path.DirectorySeparatorChar)));
		if (!Directory.Exists(dir))
		{
			Debug.LogWarning("[NeoForge] Carpeta no encontrada: " + dir);
			return "";
		}

		string jar = Array.Find(
			Directory.GetFiles(dir, "*.jar", SearchOption.AllDirectories),
			j => !j.Contains("-sources") && !j.Contains("-api"));

		if (jar == null)
			Debug.LogWarning("[NeoForge] Sin JAR en: " + dir);

		return jar ?? "";
	}

	/// <summary>
	/// Appends one Profiles per element of "Profiles" to profileList without clearing it. A failed
	/// request is only logged; loaded is called either way, with true only if some profile was
	/// read.
	/// </summary>
	private IEnumerator getProfiles(Action<bool> loaded)
	{
		profilesDropdown.ClearOptions();
		bool anyProfile = false;
		UnityWebRequest request = UnityWebRequest.Get(profilesUrl);
		request.SetRequestHeader("X-Access-Key", accessKey);
		yield return request.SendWebRequest();
		if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
		{

			Debug.Log(request.result);

		}
		else
		{
			jsonString = request.downloadHandler.text;
			var json = JSON.Parse(jsonString);
			foreach (JSONNode e in json["Profiles"])
			{
				Profiles profile = new Profiles();
				profile.name = e["name"];
				profile.version = e["version"];
				profile.isForge = e["isForge"].AsBool;
				profile.profileLink = e["profileLink"];
				profile.ram = e["ram"].AsInt;
				profile.profileVersion = e["profileVersion"];
				profile.description = e["description"];
				profile.imageLink = e["imageLink"];
				profile.password = e["password"];
				profile.forcingOptions = e["forcingOptions"].AsBool;
				profile.creator = e["creator"];
				profileList.Add(profile);
				anyProfile = true;
				Debug.Log("nombre: " + e["name"].Value + " version: " + (string)e["version"] + " isForge: " + e["isForge"].AsBool.ToString() + " instaceLink: " + (string)e["instanceLink"]);
			}

		}
		request.Dispose();
		loaded(anyProfile);

	}

	/// <summary>
	/// Writes to directory/profile.zip, polling each frame; progress shows once Content-Length is
	/// known. E.g. 52,300,000 of 104,600,000 bytes shows "(52.3MB | 104.6MB)" and 50%. Success
	/// hands over to extract; failure reports through MainController without relaunching.
	/// </summary>
	public IEnumerator Download(string url, string directory)
	{
		UnityWebRequest dlreq = new UnityWebRequest(url);
		dlreq.downloadHandler = new DownloadHandlerFile(directory + "/profile.zip");

		UnityWebRequestAsyncOperation op = dlreq.SendWebRequest();

		while (!op.isDone)
		{
			if (op.webRequest.GetResponseHeader("Content-Length") != null)
			{
				statusText.text = "(" + Math.Round(op.webRequest.downloadedBytes / 1000000.0, 1) + "MB | " + Math.Round(double.Parse(op.webRequest.GetResponseHeader("Content-Length")) / 1000000, 1) + "MB) Mods y Configuraciones";
				loadingSlider.value = dlreq.downloadProgress * 100;
				percentageText.text = Math.Round(loadingSlider.value) + "%";
				loadingSlider.gameObject.SetActive(true);
				percentageText.gameObject.SetActive(true);
				statusTitle.text = "DESCARGANDO";
			}
			Debug.Log("downloading...");
			yield return null;
		}

		if (dlreq.result == UnityWebRequest.Result.ConnectionError || dlreq.result == UnityWebRequest.Result.ProtocolError)
		{
			Debug.Log(dlreq.error);
			loadingSlider.gameObject.SetActive(false);
			percentageText.gameObject.SetActive(false);
			MC.updateError("Error al momento de descargar!");
		}
		else
		{
			Debug.Log("download complete!");
			extract();
		}
		dlreq.Dispose();
		yield return null;
	}

	/// <summary>
	/// Deletes the old mods folder so mods dropped from the profile don't linger; unless
	/// forcingOptions is true, options.txt and optionsof.txt are read before extraction and written
	/// back after, so the zip's copies don't replace the user's settings.
	/// </summary>
	async void extract()
	{
		statusTitle.text = "EXTRAYENDO";
		statusText.text = "Mods y Configuraciones";
		string options = "";
		string optionsOf = "";

		if (Directory.Exists(profilesPath + "/mods"))
		{
			await Task.Run(() =>
			{
				Directory.Delete(profilesPath + "/mods", true);
			});
		}

		if(actualProfile.forcingOptions != true)
        {
			if (File.Exists(profilesPath + "/options.txt"))
			{
				await Task.Run(() =>
				{
					return options = File.ReadAllText(profilesPath + "/options.txt");
				});
			}
			if (File.Exists(profilesPath + "/optionsof.txt"))
			{
				await Task.Run(() =>
				{
					return optionsOf = File.ReadAllText(profilesPath + "/optionsof.txt");
				});
			}
		}

		await Task.Run(() =>
		{
			ZipFile.ExtractToDirectory(installPath + "/profile.zip", installPath, true);
		});
		await Task.Run(() =>
		{
			File.Delete(installPath + "/profile.zip");
		});

		if (actualProfile.forcingOptions != true)
		{
			// Files empty or absent before extraction keep the zip's copy.
			if (File.Exists(profilesPath + "/options.txt") && options != "")
			{
				await Task.Run(() =>
				{
					File.WriteAllText(profilesPath + "/options.txt", options);
				});
			}

			if (File.Exists(profilesPath + "/optionsof.txt") && optionsOf != "")
			{
				await Task.Run(() =>
				{
					File.WriteAllText(profilesPath + "/optionsof.txt", optionsOf);
				});
			}
		}

		// downloaded and the stored profileVersion must be set before launchAsync reruns its
		// download test. getVersions isn't awaited, so the lists may refresh after launchAsync
		// reads them; downloaded covers that.
		downloaded = true;
		updateProfileVersion();

		getVersions();

		launchAsync();
	}

	private void updateProfileVersion()
	{

		Debug.Log("last version" + data.GetString(actualProfile.name));
		data.SetString(actualProfile.name, actualProfile.profileVersion);
		Debug.Log("new Version" + data.GetString(actualProfile.name));

	}

	private void updateLatestProfileOpen()
	{
		data.SetString("lastProfile", selectedProfile);
		// Versions containing "forge" aren't stored, so a profile's fixed Forge version never
		// becomes the remembered dropdown choice.
		if (!selectedVersion.Contains("forge"))
		{
			data.SetString("lastVersion", selectedVersion);
		}
	}
}
