/*
 * Chooses, loads and plays the video shown before a new guess is created. carregaVideo picks the
 * next video after the id saved in PlayerPrefs, gets a local file path through MidiaController and
 * prepares the VideoPlayer. When preparation finishes, onLoaded marks a video as available and
 * enables buying a guess. tocarVideo plays it in landscape, and the end handler restores portrait,
 * records the video as seen and asks AppController to create the guess on the server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using System.IO;
using System.Net.NetworkInformation;
using AppData;

public class VideoController : MonoBehaviour {

	private static VideoController _myInstance;

	public string videoUrlBase = "http://videos.example/upload/videos/";

	public VideoPlayer video;

	public GameObject rootCanvas 
	{
		get
		{
			return this.transform.root.gameObject;
		}
	}

	public GameObject background;

	public static bool temVideo;

	/// <summary>
	/// Found with FindObjectOfType on first access and cached, so a VideoController must be in the
	/// loaded scene.
	/// </summary>
	public static VideoController instance {
		get{
			if (_myInstance == null) {
				_myInstance = FindObjectOfType<VideoController>();
			}
			return _myInstance;
		}
	}

	public int idVideo;
	public int atual;
	public int maximo;
	private void Start(){
		Initialize();
	}

	public void Initialize(){
		background.SetActive (false);
	}

	public bool temVideoProprio(){
		return maximo > 0;

	}

	/// <summary>
	/// Falls back to the first entry when the saved id is below 1 or fewer than two videos exist;
	/// otherwise takes the entry after the saved id. Either way the chosen id is saved, so
	/// successive calls step through the list.
	/// </summary>
	public string retornaUrl(int idVideo) {
		string retorno = string.Empty;
		Debug.Log ("idVideo = " + idVideo);
		Debug.Log ("maximo = " + AppData.StaticData.videoMaximo);
		
		
		if (idVideo < 1 || AppData.StaticData.videoMaximo < 2) {
			retorno = AppData.StaticData.videoUrls[0].url;
			PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.IdVideo, AppData.StaticData.videoUrls[0].id);

		} else {
			retorno = AppData.StaticData.videoUrls [seIdVideoExisteUrl (idVideo)].url;
			PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.IdVideo, AppData.StaticData.videoUrls[seIdVideoExisteUrl(idVideo)].id);

		}

		return  retorno; 
	
	}

	/// <summary>
	/// Returns the index after the matching id, wrapping from the last entry to 0; an unknown id
	/// also gives 0. Example: with ids 3, 5, 8, idVideo 5 gives 2 and idVideo 8 gives 0.
	/// </summary>
	public int seIdVideoExisteUrl(int idVideo) {
		for (int i = 0; i < AppData.StaticData.videoUrls.Length; i++) {
			if( AppData.StaticData.videoUrls[i].id == idVideo ){
				if ((i+1) == AppData.StaticData.videoUrls.Length) {//se for o ultimo valor, volta para o inicio
					return 0;
				} else {
					return i+1;
				}
			}
		}
		return 0;
	}




	/// <summary>
	/// Handlers are removed before being added, so each event runs them once however often this is
	/// called.
	/// </summary>
	public void carregaVideo(){
		string novaUrlVideo = retornaUrl (PlayerPrefs.GetInt (AppData.PlayerPrefsKeys.IdVideo));
		string caminhoLocal = Application.persistentDataPath + "/Videos/" + novaUrlVideo;

		video.gameObject.SetActive(true);

		video.errorReceived -= Video_errorReceived;
		video.errorReceived += Video_errorReceived;
		// prepareCompleted fires onLoaded once the Prepare call in PrepareVideo finishes.
		video.prepareCompleted -= onLoaded;
		video.prepareCompleted += onLoaded;

		MidiaController.instance.PegarVideo(novaUrlVideo, (string fullFilePath) => {
			Debug.Log ("Video em cache local");
			video.url = fullFilePath;
			PrepareVideo();
			temVideo = true;
		});
	}
	
	/// <summary>
	/// Polls the download every half second of real time, logging progress. On success it creates
	/// the Videos folder if needed, writes the bytes to fullFilePath and prepares the video. On a
	/// download error it only logs a warning.
	/// </summary>
	private IEnumerator _MyCarregaVideo(string fileName, string fullFilePath) {
		Debug.LogFormat("Iniciando download de video\n{0}{1}", videoUrlBase, fileName);

		WWW _www = new WWW(videoUrlBase + fileName);

		while (!_www.isDone) {
			Debug.LogFormat("\tdownload: {0}% completo ({1} lidos", _www.progress * 100f, _MyMostrarBytesBonitos(_www.bytesDownloaded));
			yield return new WaitForSecondsRealtime(0.5f);
		}

		if (string.IsNullOrEmpty(_www.error)) {
			if (!Directory.Exists (Application.persistentDataPath + "/Videos")) {
				Directory.CreateDirectory (Application.persistentDataPath + "/Videos");
			}

			var dataStream = new FileStream(fullFilePath, FileMode.Create); 

			dataStream.Write(_www.bytes, 0, _www.bytes.Length); 
			dataStream.Close(); 

			Debug.Log("Download concluido (" + _MyMostrarBytesBonitos ( _www.bytes.Length ) + "), preparando video"); 
			video.url = fullFilePath;
			PrepareVideo();
			temVideo = true;
		} else {
			Debug.LogWarning("Erro ao baixar video:\n" + _www.error);
		}
	}

	private void Video_errorReceived (VideoPlayer source, string message)
	{
		Debug.Log ("Erro ao preparar video:\n" + message);
	}

	void onLoaded(VideoPlayer vp){
		Debug.Log("Video pronto");
		//carregado video atual, libera para iniciar uma disputa
		AppData.StaticData.temPropaganda = AppData.StaticData.StatusPropaganda.TemPropaganda;
		AppController.instance.HabilitarComprarPalpite ();
	}

	/// <summary>
	/// Routes audio track 0 to the AudioSource on this same object. Prepare runs asynchronously and
	/// ends by raising prepareCompleted or errorReceived.
	/// </summary>
	private void PrepareVideo(){
		video.controlledAudioTrackCount = 1;   
		video.EnableAudioTrack(0, true);

		video.SetTargetAudioSource(0, this.gameObject.GetComponent<AudioSource>()); // target is an audio source assigned to the video player.

		video.Prepare();
	}	

	/// <summary>
	/// Forces landscape while playing; VideoPlayerEnd restores portrait. The end handler is removed
	/// before being added, so it runs once per play.
	/// </summary>
	public void tocarVideo(){
		video.loopPointReached -= VideoPlayerEnd;
		video.loopPointReached += VideoPlayerEnd;

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.LandscapeRight;

		background.SetActive (true);

		video.Play ();
	}

	/// <summary>
	/// Undoes the orientation changes made in tocarVideo and hides the background before notifying
	/// the web service and the app controller.
	/// </summary>
	void VideoPlayerEnd(VideoPlayer vp){
		vp.Stop ();

		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.orientation = ScreenOrientation.Portrait;

		background.SetActive (false);

		WebserviceController.instance.SalvarIdVisto ();
		AppController.instance.CriarNovoPalpiteNoServidor ();
	}

	/// <summary>
	/// Uses decimal units rather than 1024-based ones: 1500 gives 1.50 kb and 2500000 gives 2.50
	/// Mb. The decimal separator follows the current culture.
	/// </summary>
	private string _MyMostrarBytesBonitos(int bytes) {
		if (bytes < 1000) {
			return bytes.ToString () + " bytes";
		}

		if (bytes < 1000000) {
			float kb = bytes / 1000f;
			return kb.ToString ("0.00") + " kb";
		}

		float mb = bytes / 1000000f;
		return mb.ToString ("0.00") + " Mb";
	}
}
