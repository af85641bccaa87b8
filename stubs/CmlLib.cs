// Stand-in for the CmlLib.Core launcher library, which NuGet doesn't serve here, and the game's download
// servers, which are not rebuilt: it lists the versions installed under the game folder and builds the
// java process for one of them. Nothing is downloaded.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CmlLib.Core.Auth;
using CmlLib.Core.Downloader;
using CmlLib.Core.Version;
using CmlLib.Core.VersionMetadata;
using Newtonsoft.Json.Linq;

namespace CmlLib.Core
{
	public class MinecraftPath
	{
		public string BasePath { get; }
		public string Versions { get; set; }
		public string Assets { get; set; }
		public string Library { get; set; }
		public string Runtime { get; set; }

		public MinecraftPath(string basePath)
		{
			BasePath = basePath;
			Directory.CreateDirectory(basePath);
			Versions = Path.Combine(basePath, "versions");
			Assets = Path.Combine(basePath, "assets");
			Library = Path.Combine(basePath, "libraries");
			Runtime = Path.Combine(basePath, "runtime");
		}
	}

	public class MLaunchOption
	{
		public int MaximumRamMb { get; set; }
		public MSession Session { get; set; }
	}

	public class CMLauncher
	{
		readonly MinecraftPath path;

		public event DownloadFileChangedHandler FileChanged;
		public event ProgressChangedEventHandler ProgressChanged;

		public CMLauncher(MinecraftPath path)
		{
			this.path = path;
		}

		/// <summary>
		/// Only the folders under versions are listed here, while CmlLib's GetAllVersionsAsync also
		/// merges in the versions from Mojang's remote manifest.
		/// </summary>
		public Task<IEnumerable<VersionEntry>> GetAllVersionsAsync() => Task.Run(() =>
			Directory.Exists(path.Versions)
				? Directory.GetDirectories(path.Versions).OrderBy(d => d)
					.Select(d => Path.Combine(d, Path.GetFileName(d) + ".json"))
					.Where(File.Exists)
					.Select(f => new VersionEntry(Path.GetFileNameWithoutExtension(f), (string)JObject.Parse(File.ReadAllText(f))["type"]))
					.ToList()
				: Enumerable.Empty<VersionEntry>());

		public Task<Process> CreateProcessAsync(string version, MLaunchOption option, bool checkAndDownload) => Task.Run(() =>
		{
			string json = Path.Combine(path.Versions, version, version + ".json");
			string jar = Path.Combine(path.Versions, version, version + ".jar");
			if (!File.Exists(json))
			{
				throw new KeyNotFoundException("Cannot find version " + version);
			}
			string[] files = { json, jar };
			// With checkAndDownload set, this stub only raises FileChanged and ProgressChanged for
			// its two files, at 50 then 100 percent, whereas CmlLib downloads missing game files
			// at this point.
			for (int i = 0; checkAndDownload && i < files.Length; i++)
			{
				FileChanged?.Invoke(new DownloadFileChangedEventArgs(Path.GetExtension(files[i]).TrimStart('.'), i + 1, files.Length));
				ProgressChanged?.Invoke(this, new ProgressChangedEventArgs((i + 1) * 100 / files.Length, null));
			}
			JObject metadata = JObject.Parse(File.ReadAllText(json));
			// Only string jvm arguments are kept, and only ${classpath} is filled, with the jar
			// alone. CmlLib also fills the other placeholders and the rule-bound arguments.
			IEnumerable<string> jvm = (metadata["arguments"]?["jvm"] ?? new JArray()).OfType<JValue>()
				.Select(a => ((string)a).Replace("${classpath}", "\"" + jar + "\""));
			var process = new Process();
			process.StartInfo.FileName = "java";
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.Arguments = string.Join(" ", new[] { "-Xmx" + option.MaximumRamMb + "m" }.Concat(jvm).Concat(new[]
			{
				(string)metadata["mainClass"],
				"--username", option.Session.Username, "--version", version, "--gameDir", "\"" + path.BasePath + "\""
			}));
			return process;
		});
	}
}

namespace CmlLib.Core.VersionMetadata
{
	public class VersionEntry
	{
		public string Name { get; }
		public MVersionType MType { get; }

		public VersionEntry(string name, string type)
		{
			Name = name;
			MType = type == "release" ? MVersionType.Release
				: type == "snapshot" ? MVersionType.Snapshot
				: type == "old_alpha" ? MVersionType.OldAlpha
				: type == "old_beta" ? MVersionType.OldBeta
				: MVersionType.Custom;
		}
	}
}

namespace CmlLib.Core.Version
{
	public enum MVersionType { Release, Snapshot, OldAlpha, OldBeta, Custom }
}

namespace CmlLib.Core.Auth
{
	public class MSession
	{
		public string Username { get; private set; }

		public static MSession GetOfflineSession(string username) => new MSession { Username = username };
	}
}

namespace CmlLib.Core.Downloader
{
	public delegate void DownloadFileChangedHandler(DownloadFileChangedEventArgs e);

	public class DownloadFileChangedEventArgs : EventArgs
	{
		public string FileType { get; }
		public int ProgressedFileCount { get; }
		public int TotalFileCount { get; }

		public DownloadFileChangedEventArgs(string fileType, int progressed, int total)
		{
			FileType = fileType;
			ProgressedFileCount = progressed;
			TotalFileCount = total;
		}
	}
}
