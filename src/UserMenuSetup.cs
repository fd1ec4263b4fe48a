using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System.Xml;
using System.Text.RegularExpressions;

/// <summary>
/// Fills the existing scene objects Postcard_00 to Postcard_07 from user_menu.xml and images in the
/// cache folder.
/// </summary>
public class UserMenuSetup : MonoBehaviour {

	private StorageCache cache;
	private bool isUserMenuSetupCoroutineRunning = false;

	// Sample menu content
	private string xmlDump = @"<user-menu>
  <card>
    <name>card1</name>
    <description>Västra Hamnen is also known as\n\""the City of Tomorrow\"", and is \nthe first district in Europe that\n claims to be carbon neutral. The \n district uses aquifer thermal \n energy storage system to heat\n buildings in the winter and cool\n them in the summer.</description>
    <cover>00_vastra-hamn_cover.jpg</cover>
    <sphere>00_vastra-hamn_360.JPG</sphere>
  </card>
  <card>
    <name>card2</name>
    <description>Du har kommit rätt, det är\nhär det händer. Det är här\nfolk samlas; för en härlig\nmiddag, en sällsynt god öl.\nEller två.</description>
    <cover>01_paddys_cover.jpg</cover>
    <sphere>01_paddys_360.JPG</sphere>
  </card>
  <card>
    <name>card3</name>
    <description>Gamla Skutan och Ekan är två\nantika fartyg ombyggda till\nSkånes mysigaste festlokaler.\nVi ligger mitt i Malmö city,\n10 minuters promenad från\nCentralen men ändå undanskymt\noch avskilt. Hos oss kan ni festa\nhela natten och ta med egen mat\noch dryck. Vill ni ha hjälp med\nallt från planering till utförande\när det bara att fråga!</description>
    <cover>02_boat_cover.jpg</cover>
    <sphere>02_boat_360.JPG</sphere>
  </card>
  <card>
    <name>card4</name>
    <description>Palace of Culture and Science\n is a notable high-rise building\n in Warsaw, Poland. Constructed\n in 1955, it is the center for various\n companies, public institutions and\n cultural activities such as concerts.</description>
    <cover>03_warzaw_cover.jpg</cover>
    <sphere>03_warzaw_360.JPG</sphere>
  </card>
</user-menu>

<!--
  <card>
    <name>card1</name>
    <description>tktktktk</description>
    <cover>00_vastra-hamn_cover.jpg</cover>
    <sphere>00_vastra-hamn_360.JPG</sphere>
  </card>
-->";

	// Use this for initialization
	void Start () {

		// Menu data and images are read from this location
		cache = new StorageCache("/sdcard/scenethere/appcache/");

		//Start setup with XML from external storage
		if (!isUserMenuSetupCoroutineRunning)
			StartCoroutine (UserMenuSetupCoroutine ());
	}
	
	// Update is called once per frame
	void Update () {
	}

	// Coroutine for setting up card menu system based on imported XML and image data from external storage
	private IEnumerator UserMenuSetupCoroutine()
	{
		// Only allow one version of this coroutine running at a given time
		if (isUserMenuSetupCoroutineRunning) {
			Debug.Log ("UserMenuSetupCoroutine already running, bailing");
			yield break;
		}
		// Set before the first yield, so a second start sees it and leaves.
		isUserMenuSetupCoroutineRunning = true;
		
		// Grab the user_menu.xml file
		yield return StartCoroutine (cache.loadFileToStringCoroutine ("user_menu.xml"));
		string userMenuXml = cache.GetLoadedFileAsString ();
		// Yielding the string only waits one frame.
		yield return userMenuXml;

		// Create our xml parser and set it to read for us
		var xmlDoc = new XmlDocument();
		// With no resolver, external DTDs and entities are not fetched.
		xmlDoc.XmlResolver = null;
		// Empty or malformed text throws here and ends the coroutine, so no card gets set up or
		// disabled.
		xmlDoc.LoadXml(userMenuXml);
		// Only <gallery> elements are read. Each needs position, description, cover/image and
		// sphere/image.
		XmlNodeList cards = xmlDoc.GetElementsByTagName("gallery");

		// isCardUsed is used to remove excess cards we might have in case external storage has less then 8 cards
		bool[] isCardUsed = new bool[8];

		// Parse our XML for "gallery" cards
		foreach (XmlNode card in cards) {
			int cardId = -1;
			string coverName = string.Empty;
			string cardDesc = string.Empty;
			string cardCover = string.Empty;
			string cardSphereImage = string.Empty;

			// Parse the data we need from the card xml
			foreach (XmlNode content in card.ChildNodes) {
				switch (content.Name) {
				case "name":
					coverName = content.InnerText;
					break;
				case "position":
					// A position that is not a number leaves -1, so the card is skipped.
					if (!int.TryParse(content.InnerText, out cardId)){
						cardId = -1;
						Debug.LogError ("Error parsing card+ " + coverName + " id integer: " + content.InnerText);
					}
					break;
				case "description":
					// Turns literal "\n" sequences in the text into real line breaks for the
					// TextMesh.
					cardDesc = Regex.Unescape (content.InnerText);
					break;
				case "cover":
					// Null when there is no <image> child, which makes the card fail the check
					// below.
					cardCover = GetInnerImage (content);
					break;
				case "sphere":
					cardSphereImage = GetInnerImage (content);
					break;
				default:
					Debug.Log ("Unhandled tag: " + content.Name);
					break;
				}
			}

			// If we have all info for the card, start setting it up by updating the existing cards element with disc xml + image data
			if (cardId >= 0 && cardId < isCardUsed.Length && !string.IsNullOrEmpty(cardDesc) && !string.IsNullOrEmpty(cardCover) && !string.IsNullOrEmpty(cardSphereImage)) {
				// D2 pads the number, so position 3 gives "Postcard_03".
				string postcardName = "Postcard_" + cardId.ToString ("D2");

				// GameObject.Find only sees active objects, so the postcard must still be active
				// here.
				GameObject postcard = GameObject.Find (postcardName);
				// If two cards share a position, the later card overwrites the same postcard.
				isCardUsed [cardId] = true;

				// Update card Description
				postcard.transform.Find ("InfoPane").GetComponent<TextMesh> ().text = cardDesc;

				//Set the cover card image on the postcards emission map, this makes them 'glow' in the dark scene we initialize from
				yield return StartCoroutine (cache.loadImageToTextureCoroutine (cardCover));
				postcard.gameObject.GetComponent<Renderer> ().material.SetTexture ("_EmissionMap", cache.getImageTextureAsCopy ());

				// Update 360 pano image that is shown if you click the card
				yield return StartCoroutine (cache.loadImageToTextureCoroutine (cardSphereImage));
				// The search includes inactive children, because the action can sit on a hidden
				// object.
				postcard.transform.Find ("InfoPane").GetComponentInChildren<ShowGalleryAction> (true).SphericalTexture = cache.getImageTextureAsCopy ();
			}
		}

		// Loop and disable any excess cards we may have in application, will just disable them from rendering
		for (int i = 0; i < isCardUsed.Length; ++i) {
			if (!isCardUsed [i]) {
				string postcardName = "Postcard_" + i.ToString("D2"); 
				GameObject postcard = GameObject.Find (postcardName);
				if (postcard != null)
					postcard.SetActive (false);
				else
					Debug.LogError ("Unable to find card with name: " + postcardName);
			}
		}
	}

	/// <summary>
	/// Returns the text of the first &lt;image&gt; child, or null if there is none.
	/// </summary>
	private string GetInnerImage(XmlNode node) {
		foreach (XmlNode child in node.ChildNodes) {
			if (child.Name == "image")
				return child.InnerText;
		}

		return null;
	}
}
