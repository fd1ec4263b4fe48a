using UnityEngine;
using System.Collections;
using System.IO;

public class StorageCache
{
	const string ERROR_IMAGE = "errorImage";

	/// <summary>
	/// Static, so all instances use the folder passed to the most recently constructed one.
	/// </summary>
	private static string cacheFolder;
	private Texture2D texture;
	private string loadedFileString;
	public StorageCache(string cacheFolder)
	{
		StorageCache.cacheFolder = cacheFolder;
		// A small mipmapped placeholder. LoadImageIntoTexture resizes it to fit the loaded image.
		texture = new Texture2D(4, 4, TextureFormat.DXT1, true);
	}

	public string getFullPathForImage(string filename)
	{
		return Path.Combine(cacheFolder, filename);
	}

	/// <summary>
	/// Deletes all files and subfolders but keeps the cache folder itself.
	/// </summary>
	public void cleanCache() {
		DirectoryInfo directory = new DirectoryInfo(cacheFolder);

		foreach(FileInfo file in directory.GetFiles()) file.Delete();
		foreach(DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
	}

	public bool isImageInLocalCache(string filename)
	{
		return File.Exists(Path.Combine(cacheFolder, filename));
	}

	/// <summary>
	/// Version for loading an image into a texture2d
	/// </summary>
	public IEnumerator loadImageToTextureCoroutine(string path)
	{
		string loadFile = "file://" + Path.Combine(cacheFolder, path);
		WWW www = new WWW(loadFile);
		yield return www;
		// Loads into the current texture in place, so a texture already returned by
		// getImageTexture changes as well.
		www.LoadImageIntoTexture(texture);
		www.Dispose();
	}

	/// <summary>
	/// Version for loading a file into a string
	/// </summary>
	public IEnumerator loadFileToStringCoroutine(string path)
	{
		string loadFile = "file://" + Path.Combine(cacheFolder, path);
		WWW www = new WWW(loadFile);
		yield return www;
		loadedFileString = www.text;
	}

	public string GetLoadedFileAsString()
	{
		return loadedFileString;
	}

	public void loadErrorImage()
	{
		texture = Resources.Load(ERROR_IMAGE) as Texture2D;
	}

	public Texture2D getImageTexture()
	{
		return texture;
	}

	/// <summary>
	/// Hands over the current texture object and allocates a fresh one, so the next load cannot
	/// overwrite the returned texture. No pixels are copied.
	/// </summary>
	public Texture2D getImageTextureAsCopy()
	{
		Texture2D textureCopy = texture;
		texture = new Texture2D(4, 4, TextureFormat.DXT1, true);
		return textureCopy;
	}
}
