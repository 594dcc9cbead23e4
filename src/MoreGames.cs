/*
 * Downloads an XML list of game ads at startup and turns each banner element into an AdData. For
 * each ad it clones a hidden template object to show the title, description and a picture that
 * loads in the background. Card and casino ads are moved to the front of the list. Clicking an ad
 * saves a Parse stat and opens the app link of the ad whose name matches the clicked text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;
using Parse;


public class AdData {

	public string Name, Category, PicUrl, AppUrl, Desc, Rev;

	public ParseObject User, Game;

	public RawImage Pic;

	public string PicLoc;

	/// <summary>
	/// The picture is downloaded only while the texture is empty. Pic must already be assigned, and
	/// PopulateView does that before it starts this coroutine.
	/// </summary>
	public IEnumerator LoadPic()
	{
		if(Pic.texture == null)
		{
			var specialUrl = new System.Uri(PicUrl);
			var www = new WWW(specialUrl.AbsoluteUri);
			yield return www;
			Pic.texture = www.texture;
		}
	}
}

public class MoreGames : MonoBehaviour {

	public GameObject Prefab;

	public List<AdData> Ads = new List<AdData>();

	public string Query = "https://admin.appnext.com/offerWallApi.aspx?id=YOUR_APPNEXT_ID&cnt=10&cat=Card,Cards%20%26%20Casino,Casino,Trivia,Strategy,Word,Arcade&type=xml&ip=203.0.113.54";
	
	void Awake()
	{
	}

	// Use this for initialization
	IEnumerator  Start () {

		if(Prefab == null)
		{
			Prefab = GameObject.Find("MoreGamesPrefab");
		}
		// The template is hidden so that only the clones made in PopulateView are shown.
		Prefab.SetActive(false);

		var www = new WWW(Query);
		yield return www;

		if(www.error != null)
		{
			Debug.Log("More Games Query Failed");
			yield break;
		}

		XmlDocument objXmlDoc = new XmlDocument();
		// With no resolver, external entities and DTDs in the downloaded text are not fetched
		// during parsing.
		objXmlDoc.XmlResolver = null;
		objXmlDoc.LoadXml(www.text);
		
		XmlNodeList NodeList = objXmlDoc.GetElementsByTagName("banner");
		foreach(XmlNode Node in NodeList)
		{
			if(Node.Name == "banner")
			{
				var NewAd = new AdData();

				foreach(XmlNode Child in Node.ChildNodes)
				{
					switch(Child.Name)
					{
					case "title":
						
						NewAd.Name = Child.InnerText;
						break;
						
					case "urlImg":
						
						NewAd.PicUrl = Child.InnerText;
						break;
					case "desc":
						
						NewAd.Desc = Child.InnerText;
						break;
						
					case "categories":
						
						NewAd.Category = Child.InnerText;
						break;
						
					case "urlApp":
						
						NewAd.AppUrl = Child.InnerText;
						break;
						
					case "revenueType":
						
						NewAd.Rev = Child.InnerText;
						break;
					}
				}
				// Inserting at index zero puts card and casino ads first, but in reverse of the
				// order they arrived. For example, card ads A then B end up as B, A.
				if(NewAd.Category.Contains("Card") || NewAd.Category.Contains("Casino"))
				{
					Ads.Insert(0, NewAd);
				}else{
					Ads.Add(NewAd);
				}
			}
		}

		PopulateView();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void  PopulateView()
	{
		foreach(var Ad in Ads)
		{
			var AdInst = Instantiate(Prefab) as GameObject;
			// Each clone takes the template's parent, local position and scale, so it appears
			// where the template sits.
			AdInst.transform.parent = Prefab.transform.parent;
			AdInst.transform.localPosition = Prefab.transform.localPosition;
			AdInst.transform.localScale = Prefab.transform.localScale;
			
			AdInst.transform.FindChild("Title").GetComponent<Text>().text = Ad.Name;

			AdInst.transform.FindChild("Desc").GetComponent<Text>().text = Ad.Desc;

			Ad.Pic = AdInst.transform.FindChild("Pic").GetComponent<RawImage>();

			StartCoroutine(Ad.LoadPic());

			AdInst.SetActive(true);
		}
	}

	public void  ShowAd(Text Val)
	{
		var stat = new ParseObject("More_Games");

		stat["Show"] = true;

		if(GameManager.MyInstance != null)
		{
			stat["balance"] = GameManager.MyInstance.Balance;

			if(GameManager.MyInstance.User != null)
			{
				stat["name"] = GameManager.MyInstance.User.Get<string>("name");
			}else{
				stat["name"] = "unknown";
			}
		}

		stat["game"] = Val.text;

		stat.SaveAsync();

		string Url = string.Empty;
		foreach(var Ad in Ads)
		{
			// If several ads share the clicked name, the last match wins.
			if(Ad.Name == Val.text)
			{
				Url = Ad.AppUrl;
			}
		}
		
		Application.OpenURL(Url);
	}
}
