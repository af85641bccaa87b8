/*
 * Tests five game scripts: a settings store that keeps values in a file, image encoding by
 * extension, a light whose intensity steps toward random targets, a sky that follows a player, and
 * an image loader. Each test builds its objects, advances the engine with Engine.Play, then checks
 * the resulting state. The tests run one at a time because the assembly disables parallelization,
 * and each test gets its own temporary directory.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test writes into a fresh, uniquely named
	/// temporary folder.
	/// </summary>
	readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

	/// <summary>
	/// xUnit disposes the instance after each test, and that is when Application.Quit is handed to
	/// Engine.Play.
	/// </summary>
	public void Dispose() => Engine.Play(0, Application.Quit);

	[Fact]
	public void DataHandlerKeepsEachKindInItsFileAndGivesDefaultsForMissingKeys()
	{
		var data = new DataHandler(dir + "/settings.json");
		data.SetString("name", "Alex");
		data.SetInt("ram", 4096);
		data.SetFloat("volume", 0.5f);
		data.SetDouble("scale", 1.25);
		data.SetBool("fullscreen", true);
		// Writing ram a second time must replace 4096, since 2048 is what is read back below.
		data.SetInt("ram", 2048);

		// A second handler on the same path sees every value, so each Set call must already have
		// reached the file.
		var again = new DataHandler(dir + "/settings.json");
		Assert.Equal("Alex", again.GetString("name"));
		Assert.Equal(2048, again.GetInt("ram"));
		Assert.Equal(0.5f, again.GetFloat("volume"));
		Assert.Equal(1.25, again.GetDouble("scale"));
		Assert.True(again.GetBool("fullscreen"));
		// Keys that were never set fall back to null, 0 or false.
		Assert.Null(again.GetString("missing"));
		Assert.Equal(0, again.GetInt("missing"));
		Assert.Equal(0f, again.GetFloat("missing"));
		Assert.Equal(0.0, again.GetDouble("missing"));
		Assert.False(again.GetBool("missing"));
	}

	[Fact]
	public void ExtensionHandlerNamesAndEncodesEachExtension()
	{
		var texture = new Texture2D(1, 1);
		texture.LoadImage(new byte[] { 7 });
		Assert.Equal(new[] { ".png", ".jpg", ".exr", ".tga" },
			Enum.GetValues(typeof(PictureExtension)).Cast<PictureExtension>().Select(ExtensionHandler.Extension));
		Assert.Equal(texture.EncodeToPNG(), ExtensionHandler.ByteArray(texture, PictureExtension.PNG));
		Assert.Equal(texture.EncodeToJPG(), ExtensionHandler.ByteArray(texture, PictureExtension.JPG));
		Assert.Equal(texture.EncodeToEXR(), ExtensionHandler.ByteArray(texture, PictureExtension.EXR));
		Assert.Equal(texture.EncodeToTGA(), ExtensionHandler.ByteArray(texture, PictureExtension.TGA));
		// Nine is not a declared extension, so no encoder applies and the result is null.
		Assert.Null(ExtensionHandler.ByteArray(texture, (PictureExtension)9));
	}

	[Fact]
	public void LightMovesByItsStepTowardARoundedTargetAndDrawsANewOneOnReachingIt()
	{
		var light = new GameObject("Light");
		light.AddComponent<Light>();
		var controller = light.AddComponent<LightController>();
		controller.minLightValue = 0.2f;
		controller.maxLightValue = 0.4f;
		controller.lightSmoothValue = 0.05f;

		Engine.Play(0.001f);
		float target = controller.randomValueGenerated;
		Assert.InRange(target, 0.2f, 0.4f);
		Assert.Equal((float)Math.Round(target, 2), target);
		// 0.95 is one 0.05 step down from the new light's intensity of 1, which lies above any
		// target in the 0.2–0.4 range.
		Assert.Equal(0.95f, controller.lucesita.intensity, 4);

		// 0.9 is one step below 0.95, so the next frame reaches the target and draws a fresh one
		// in range.
		controller.randomValueGenerated = 0.9f;
		Engine.Play(0.001f);
		Assert.Equal(0.9f, controller.lucesita.intensity, 4);
		Assert.InRange(controller.randomValueGenerated, 0.2f, 0.4f);

		// With equal bounds, 0.25 is the only target that can be drawn, so after half a second the
		// light settles there.
		controller.minLightValue = controller.maxLightValue = 0.25f;
		controller.randomValueGenerated = 0.33f;
		Engine.Play(0.5f);
		Assert.Equal(0.25f, controller.randomValueGenerated);
		Assert.Equal(0.25f, controller.lucesita.intensity, 4);
	}

	[Fact]
	public void SkyFollowsThePlayerAndTurnsItsSpeedInDegreesPerSecond()
	{
		var sky = new GameObject("Sky").AddComponent<SCS>();
		var still = new GameObject("Still sky").AddComponent<SCS>();
		sky.Player = new GameObject("Player").transform;
		sky.Player.position = new Vector3(1, 2, 3);
		sky.CloudsSpeed = 90;
		still.CloudsSpeed = 90;

		Engine.Play(0.5f);
		Assert.Equal(new Vector3(1, 2, 3), sky.transform.position);
		// 90 degrees per second for 0.5 s gives about 45; the upper bound leaves room for frame
		// timing.
		Assert.InRange(sky.transform.eulerAngles.y, 44f, 60f);
		// Without a Player, the sky neither moves nor turns, despite its speed.
		Assert.Equal(new Vector3(0, 0, 0), still.transform.position);
		Assert.Equal(0f, still.transform.eulerAngles.y);
	}

	[Fact]
	public void ImageLoaderShowsTheDefaultOrTheDownloadedImageAndKeepsItWhenADownloadFails()
	{
		var images = new GameObject("Images").AddComponent<ImageLoaderController>();
		images.rawimage = new GameObject("Image").AddComponent<RawImage>();
		images.defaultImage = new Texture2D(1, 1);
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
		File.WriteAllBytes(dir + "/logo.png", png);

		images.defineImage("default");
		Assert.Same(images.defaultImage, images.rawimage.texture);

		// The file URI makes the loader fetch the local file as a download.
		Engine.Play(1f, () => images.defineImage(new Uri(dir + "/logo.png").AbsoluteUri));
		var shown = (Texture2D)images.rawimage.texture;
		Assert.NotSame(images.defaultImage, shown);
		// The shown texture's PNG encoding must end with the file's bytes.
		Assert.EndsWith(string.Join(",", png), string.Join(",", shown.EncodeToPNG()));

		// The download of an absent file fails, and the previous texture stays.
		Engine.Play(1f, () => images.defineImage(new Uri(dir + "/missing.png").AbsoluteUri));
		Assert.Same(shown, images.rawimage.texture);
	}
}
