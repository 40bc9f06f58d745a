using UnityEngine;

public class TestPlayCode_Web_Download : MonoBehaviour
{
	void Start()
	{
		// These NetworkMessenger fields are static, so every later use of NetworkMessenger sees
		// the values set here.
		NetworkMessenger.IPAddress = NetworkMessenger.Settings["IPAddress"];
		NetworkMessenger.Port = "8030";
		NetworkMessenger.WebsocketAddress = NetworkMessenger.Settings["WebsocketAddress"];
		NetworkMessenger.WebsocketPort = "8030";
		
		NetworkMessenger.CDNAddress = NetworkMessenger.Settings["CDNAddress"];
		NetworkMessenger.CDNPort = "8030";
		NetworkMessenger.CDNRoot = "/cdn";
		NetworkMessenger.CDNServType = "Dev";
	}
	
	/// <summary>
	/// Reports arrive per content name; each one is logged as a warning so it stands out in the
	/// console.
	/// </summary>
	private void MovieDownLoadProgress(string strContentName, float fProgress)
	{
		Debug.LogWarning("MovieDownLoadProgress - Contents: " + strContentName + " / Progress: " + fProgress);
	}
	
	private void MovieDownLoadEnd(MovieManager.ContentPackage kLoadedContens)
	{
		Debug.LogWarning("MovieDownLoadEnd - Download is done!!");
	}
	
	private void Update()
	{
	}
}
