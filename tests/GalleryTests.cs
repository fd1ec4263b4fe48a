/*
 * Tests the photo gallery flow. Cards described in user_menu.xml under the device cache folder
 * fill eight postcards in a hand-built Gallery scene. A card's Show button swaps the menu for a
 * photo sphere, and the Exit button swaps back. The cache class is tested alone against the test's
 * data folder. Files written to the device path are tracked so Dispose can remove them, and
 * /sdcard itself only if the test created it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using VRStandardAssets.Utils;
using Xunit;

public class GalleryTests : EngineTest
{
	const string Folder = "/sdcard/scenethere/appcache/";
	/// <summary>
	/// Set once a Write finds no /sdcard folder, so Dispose deletes the whole tree only when the
	/// test made it.
	/// </summary>
	bool _made;
	readonly List<string> _written = new List<string>();
	GameObject _menu, _sphere;

	public override void Dispose()
	{
		base.Dispose();
		_written.ForEach(name => File.Delete(Folder + name));
		if (_made)
		{
			Directory.Delete("/sdcard", true);
		}
	}

	void Write(string name, byte[] data)
	{
		_made |= !Directory.Exists("/sdcard");
		Directory.CreateDirectory(Folder);
		File.WriteAllBytes(Folder + name, data);
		_written.Add(name);
	}

	static string Card(string position)
	{
		// The description holds a backslash and an n, not a newline; the gallery turns it into a
		// line break.
		return "<gallery><position>" + position + "</position><description>one\\ntwo</description><cover><image>c.jpg</image></cover><sphere><image>s.jpg</image></sphere></gallery>";
	}

	// the gallery, run until unused cards are hidden
	void LoadGallery(string cards)
	{
		Write("user_menu.xml", Encoding.UTF8.GetBytes("<user-menu>" + cards + "</user-menu>"));
		Write("c.jpg", new byte[] { 1, 2, 3 });
		Write("s.jpg", new byte[] { 4, 5 });
		Host.RegisterScene("Gallery", () =>
		{
			new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<VREyeRaycaster>().gameObject.tag = "MainCamera";
			_menu = new GameObject("Menu");
			_sphere = new GameObject("PhotoSphere");
			_sphere.AddComponent<MeshRenderer>();
			Scenes.Button(_sphere.transform, "Exit", new Vector3(0f, 0f, -5f), 0.4f).gameObject.AddComponent<ExitSphere>();
			// The sphere starts hidden; ShowGalleryAction activates it and hides the menu.
			_sphere.SetActive(false);
			new GameObject("Setup").AddComponent<UserMenuSetup>();
			for (int i = 0; i < 8; i++)
			{
				GameObject card = Scenes.Child(_menu.transform, "Postcard_0" + i, new Vector3(i - 3.5f, 0f, 10f));
				card.AddComponent<MeshRenderer>();
				GameObject pane = Scenes.Child(card.transform, "InfoPane", Vector3.zero);
				pane.AddComponent<TextMesh>();
				ShowGalleryAction show = Scenes.Button(pane.transform, "Show", Vector3.zero, 0.4f).gameObject.AddComponent<ShowGalleryAction>();
				show.Show = _sphere;
				show.Hide = _menu;
				// Show buttons start inactive; a test activates one before gazing at it.
				show.gameObject.SetActive(false);
			}
		});
		Host.LoadScene("Gallery");
		// No card gets position 0, so the run waits until setup hides unused cards, which Find
		// then no longer returns.
		Assert.True(Host.RunUntil(() => GameObject.Find("Postcard_00") == null));
	}

	[Fact]
	public void ACardOpensItsSphereAndTheSphereReturnsToTheMenu()
	{
		LoadGallery(Card("2"));
		GameObject card = GameObject.Find("Postcard_02");
		Assert.Equal("one\ntwo", card.transform.Find("InfoPane").GetComponent<TextMesh>().text);
		Texture2D cover = (Texture2D)card.GetComponent<Renderer>().material.GetTexture("_EmissionMap");
		ShowGalleryAction show = card.GetComponentInChildren<ShowGalleryAction>(true);
		Assert.Equal(new byte[] { 1, 2, 3 }, cover.GetRawTextureData());
		Assert.Equal(new byte[] { 4, 5 }, show.SphericalTexture.GetRawTextureData());

		show.gameObject.SetActive(true);
		GazeAndTap(show.gameObject);
		Assert.False(_menu.activeSelf);
		Assert.True(_sphere.activeSelf);
		// The sphere shows the texture the card loaded from s.jpg.
		Assert.Same(show.SphericalTexture, _sphere.GetComponent<Renderer>().material.GetTexture("_MainTex"));

		GazeAndTap(GameObject.Find("Exit"));
		Assert.False(_sphere.activeSelf);
		Assert.True(_menu.activeSelf);
	}

	[Fact]
	public void CardsWithoutEntriesHideAndBadPositionsAreSkipped()
	{
		LoadGallery(Card("x") + Card("8") + Card("5"));
		// A position that is not a number is logged and skipped; 8 is past the last card, so only
		// card 5 stays.
		Assert.True(Logged("id integer: x"));
		for (int i = 0; i < 8; i++)
		{
			Assert.Equal(i == 5, GameObject.Find("Postcard_0" + i) != null);
		}
	}

	[Fact]
	public void TheCacheLoadsTextAndImagesAndEmpties()
	{
		string folder = _dataPath + "/";
		Directory.CreateDirectory(folder + "sub");
		File.WriteAllText(folder + "a.txt", "text");
		File.WriteAllBytes(folder + "b.png", new byte[] { 7 });
		StorageCache cache = new StorageCache(folder);
		Assert.True(cache.isImageInLocalCache("b.png"));
		Assert.False(cache.isImageInLocalCache("c.png"));
		Assert.Equal(folder + "b.png", cache.getFullPathForImage("b.png"));

		MonoBehaviour runner = new GameObject().AddComponent<MonoBehaviour>();
		runner.StartCoroutine(cache.loadFileToStringCoroutine("a.txt"));
		Assert.True(Host.RunUntil(() => cache.GetLoadedFileAsString() == "text"));
		Texture2D texture = cache.getImageTexture();
		runner.StartCoroutine(cache.loadImageToTextureCoroutine("b.png"));
		Assert.True(Host.RunUntil(() => texture.GetRawTextureData().Length == 1));
		// The copy call hands back the loaded texture itself, after which getImageTexture returns
		// a different instance.
		Assert.Same(texture, cache.getImageTextureAsCopy());
		Assert.NotSame(texture, cache.getImageTexture());

		cache.loadErrorImage();
		Assert.Equal("errorImage", cache.getImageTexture().name);
		cache.cleanCache();
		// cleanCache empties the folder, subfolder included.
		Assert.Empty(Directory.GetFileSystemEntries(_dataPath));
	}
}
