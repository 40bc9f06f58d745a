// Stand-in for NGUI's DownloadTexture example script: keeps the address of the picture it would
// fetch into its UITexture; nothing is downloaded.
using UnityEngine;

public class DownloadTexture : MonoBehaviour
{
	public string url;
	public bool pixelPerfect = true;
}
