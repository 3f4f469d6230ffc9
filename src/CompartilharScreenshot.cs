/*
 * Captures the screen to screenshots/screenshot.png under persistentDataPath, overwriting any
 * earlier capture. It then passes the given text and that path to NativeShare.Share as a PNG.
 */
using UnityEngine;

public class CompartilharScreenshot : MonoBehaviour {
	
	
	public void _Compartilhar(string texto){
		string path = Application.persistentDataPath+"/screenshots/screenshot.png";
		System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/screenshots");
		ScreenCapture.CaptureScreenshot(path);
		NativeShare.Share(texto, path, null, string.Empty, "image/png", false, "Select sharing app");
	}
}
