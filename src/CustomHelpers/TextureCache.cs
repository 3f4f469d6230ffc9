using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace CustomHelpers {

    /// <summary>
    /// Pictures kept on disk: read from the local file when it is there, else downloaded, saved
    /// there and handed on. A localPath ending in '/' is a folder that takes the URL's file name.
    /// </summary>
    public static class TextureCache {

        public static void GetTexture(string url, string localPath, Action<Texture2D> onTexture) {
            if (localPath.EndsWith("/")) {
                localPath += Path.GetFileName(url.Split('?')[0]);
            }
            if (File.Exists(localPath)) {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(localPath));
                onTexture(texture);
            } else {
                WebserviceController.instance.StartCoroutine(Baixar(url, localPath, onTexture));
            }
        }

        static IEnumerator Baixar(string url, string localPath, Action<Texture2D> onTexture) {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) {
                Debug.LogWarning("Erro ao baixar textura:\n" + www.error + "\nCaminho: \"" + url + "\"");
                yield break;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            File.WriteAllBytes(localPath, www.bytes);
            onTexture(www.texture);
        }
    }
}
