/*
 * Copies connection and CDN entries from NetworkMessenger.Settings onto NetworkMessenger's static
 * fields at Start and sets the server type to "Dev".
 */
using UnityEngine;

public class TestPlayCode_Web_Download : MonoBehaviour
{
	void Start()
	{
		NetworkMessenger.IPAddress = NetworkMessenger.Settings["IPAddress"];
		NetworkMessenger.Port = NetworkMessenger.Settings["Port"];
		NetworkMessenger.WebsocketAddress = NetworkMessenger.Settings["WebsocketAddress"];
		NetworkMessenger.WebsocketPort = NetworkMessenger.Settings["WebsocketPort"];
		
		NetworkMessenger.CDNAddress = NetworkMessenger.Settings["CDNAddress"];
		NetworkMessenger.CDNPort = NetworkMessenger.Settings["CDNPort"];
		NetworkMessenger.CDNRoot = NetworkMessenger.Settings["CDNRoot"];
		NetworkMessenger.CDNServType = "Dev";
	}
	
	/// <summary>
	/// These signatures match MovieManager.OnEvent_LoadProgress and OnEvent_LoadFinished, so the
	/// two methods can serve as progress and completion callbacks that log to the console.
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
