using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

/// <summary>
/// Downloads an image or video once into the temporary cache folder and hands it back through a
/// delegate. Later requests for the same file name are served from disk without a download.
/// </summary>
public class MidiaController: MonoBehaviour
{
    /// <summary>
    /// Created lazily on first access as a new GameObject. Reading this from outside the main
    /// thread is not supported, because it creates Unity objects.
    /// </summary>
    public static MidiaController instance
    {
        get
        {
            if (_myInstance == null)
            {
                var go = new GameObject("Midia Controller");
                _myInstance = go.AddComponent<MidiaController>();
                _myInstance.Initialize();
            }

            return _myInstance;
        }
    }

    /// <summary>
    /// Setting this builds the remote paths again from the new base through Initialize; requests
    /// already queued keep their paths.
    /// </summary>
    public string urlBase
    {
        get
        {
            return _myUrlBase;
        }
        set
        {
            _myUrlBase = value;
            isInitialized = false;
            Initialize();
        }
    }

    public delegate void TextureDelegate(Texture texture);
    public delegate void StringDelegate(string path);

    private static MidiaController _myInstance;

    private static string folderTexturaLocal = "imagens/";
    private static string folderVideoLocal = "videos/";
    private static string pathTexturaLocal;
    private static string pathVideoLocal;
    private static string pathTexturaRemoto;
    private static string pathVideoRemoto;
    private string _myUrlBase = "http://testes.example/upload/";
    private List<DadosDownload> filaDeDownloads;
    private bool isInitialized = false;

    private enum TipoArquivo
    {
        Textura,
        Video
    }

    /// <summary>
    /// One queued request. Exactly one of the two delegates is set, and that choice fixes the type,
    /// the remote folder and the local folder.
    /// </summary>
    private class DadosDownload
    {
        public string filename;
        public string fullFilename;
        public string caminhoRemoto;
        public TipoArquivo tipo;
        public TextureDelegate onDownloadTexture;
        public StringDelegate onDownloadVideo;

        public DadosDownload(string nameOfFile, TextureDelegate onTexture, StringDelegate onVideo)
        {
            if (onTexture != null)
            {
                tipo = TipoArquivo.Textura;
                onDownloadTexture = onTexture;
            }
            else if (onVideo != null)
            {
                tipo = TipoArquivo.Video;
                onDownloadVideo = onVideo;
            }
            else
            {
                // With neither delegate set, the paths are never filled. A request like this
                // cannot be served or downloaded.
                Debug.LogError("Tentando baixar arquivo sem delegate (textura ou video)\n" + nameOfFile);
                return;
            }

            if (nameOfFile.Contains("http://") || nameOfFile.Contains("https://"))
            {
                //Caso haja alguma url na string, usar a mesma como caminho remoto
                caminhoRemoto = nameOfFile;
                var partes = nameOfFile.Split('/');
                filename = partes[partes.Length - 1];
            }
            else
            {
                //Caso contrario achar qual tipo de arquivo e setar caminhos de acordo
                filename = nameOfFile;
                caminhoRemoto = PegarCaminhoRemoto(tipo) + filename;
            }
            fullFilename = PegarCaminhoLocal(tipo) + filename;
        }

        /// <summary>
        /// The key is the type name plus the file name, for example "Textura_foto.png" or
        /// "Video_clip.mp4".
        /// </summary>
        public string CaminhoPlayerPrefs
        {
            get
            {
                return tipo.ToString() + '_' + filename;
            }
        }

        public bool ArquivoLocalExiste()
        {
            return File.Exists(MidiaController.PegarCaminhoLocal(tipo) + filename);
        }

        /// <summary>
        /// For a texture, the bytes are decoded into a new texture. For a video, only the local
        /// path is passed on and the player reads the file itself.
        /// </summary>
        public void PegarArquivoLocal()
        {
            if (tipo == TipoArquivo.Textura)
            {
                var bytes = File.ReadAllBytes(fullFilename);
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                onDownloadTexture(tex);
            }
            else
            {
                onDownloadVideo(fullFilename);
            }
        }
    }

    public void PegarTextura(string filename, TextureDelegate onDownloadTexture)
    {
        PegarMidia(filename, onDownloadTexture, null);
    }

    public void PegarVideo(string filename, StringDelegate onDownloadVideo)
    {
        PegarMidia(filename, null, onDownloadVideo);
    }

    protected void Initialize()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            pathTexturaRemoto = urlBase + folderTexturaLocal;
            pathVideoRemoto = urlBase + folderVideoLocal;
            pathTexturaLocal = Application.temporaryCachePath + '/' + folderTexturaLocal;
            pathVideoLocal = Application.temporaryCachePath + '/' + folderVideoLocal;
        }
        // The queue is created once; the call from the urlBase setter keeps the pending requests.
        if (filaDeDownloads == null)
            filaDeDownloads = new List<DadosDownload>();
    }

    private void PegarMidia(string filename, TextureDelegate onDownloadTextura, StringDelegate onDownloadVideo)
    {
        //Usar esse aqui para buscar e processar informacoes. Ele retorna ao final a textura por um delegate

        DadosDownload dados = new DadosDownload(filename, onDownloadTextura, onDownloadVideo);

        if (dados.ArquivoLocalExiste())
        {
            //Caso o arquivo ja exista, apenas pegar e retornar
            dados.PegarArquivoLocal();
        }
        else
        {
            //Caso contrario fazer download
            ColocarNaFila(dados);
        }
    }

    /// <summary>
    /// The queue is processed one item at a time. A new download coroutine starts only when the
    /// queue was empty, otherwise the running one picks the item up when it finishes.
    /// </summary>
    private void ColocarNaFila(DadosDownload dados)
    {
        filaDeDownloads.Add(dados);
        if (filaDeDownloads.Count == 1)
        {
            StartCoroutine(Download(dados));
        }
    }

    /// <summary>
    /// Always handles the head of the queue. It must remove index 0 when it ends, whether or not
    /// the download failed, or the queue would stall.
    /// </summary>
    private IEnumerator Download(DadosDownload dados)
    {
        WWW www = new WWW(dados.caminhoRemoto);

        // Progress is logged only in the Windows editor, polling every half second.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            //Caso rode no editor, acompanhar o progresso no console
            while (!www.isDone)
            {
                Debug.Log("(" + (www.progress*100f).ToString("0") + "%) " + dados.filename);
                yield return new WaitForSeconds(0.5f);
            }
        }
        else
        {
            //Nas demais plataformas, aguardar o fim do download
            yield return www;
        }

        // On an error the callback is never called, so the caller gets no texture and no path.
        if (!string.IsNullOrEmpty(www.error))
        {
            //No caso de erro, avisar no console
            Debug.LogWarning("Erro ao baixar arquivo: " + www.error + "\n\nArquivo: " + dados.caminhoRemoto);
        }
        else
        {
            //Caso tenha baixado corretamente, salvar o arquivo localmente, criando caso nao exista a pasta
            Debug.Log("Arquivo baixado, salvando localmente\n" + dados.filename);
            // The folder under temporaryCachePath may not exist yet on the first save.
            ValidarDiretorio(dados.tipo);
            var stream = File.Create(dados.fullFilename);
            stream.Write(www.bytes, 0, www.bytes.Length);
            stream.Close();
            Debug.Log("Arquivo salvo, retornando\n" + dados.fullFilename);
            dados.PegarArquivoLocal();
        }

        //Tirar item atual da fila
        filaDeDownloads.RemoveAt(0);

        //Caso haja mais itens na fila, fazer o proximo download
        if (filaDeDownloads.Count > 0)
        {
            StartCoroutine(Download(filaDeDownloads[0]));
        }
    }

    private void ValidarDiretorio(TipoArquivo tipo)
    {
        if (!Directory.Exists(PegarCaminhoLocal(tipo)))
        {
            Directory.CreateDirectory(PegarCaminhoLocal(tipo));
        }
    }

    private static string PegarCaminhoLocal(TipoArquivo tipo)
    {
        if (tipo == TipoArquivo.Textura)
        {
            return pathTexturaLocal;
        }
        else
        {
            return pathVideoLocal;
        }
    }

    private static string PegarCaminhoRemoto(TipoArquivo tipo)
    {
        if (tipo == TipoArquivo.Textura)
        {
            return pathTexturaRemoto;
        }
        else
        {
            return pathVideoRemoto;
        }
    }
}
