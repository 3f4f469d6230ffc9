// The example's start: plays Unity's part for the app, from scene "Login" until the app quits (Enter = the phone's back key).
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Programa {
    static void Main(string[] args) {
        // The data folder stays between runs, so a saved login is used on the next start.
        Host.Reset(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "dados-exemplo"));
        Host.Version = "2.1";
        Cenas.Registrar();
        SceneManager.sceneLoaded += (cena, modo) => Debug.Log("== cena \"" + cena.name + "\"");
        SceneManager.LoadScene(0);

        var teclado = new Thread(() => {
            while (Console.In.ReadLine() != null) Host.Post(() => Host.PressKey(KeyCode.Escape));
        });
        teclado.IsBackground = true;
        teclado.Start();

        // Frames until the app quits; the log also names the screen that opens (login, news).
        string vista = null;
        Host.RunUntil(() => {
            string agora = Tela();
            if (agora != null && agora != vista) Debug.Log("== tela: " + agora);
            vista = agora;
            return false;
        }, float.PositiveInfinity);
    }

    static string Tela() {
        var login = UnityEngine.Object.FindObjectOfType<InterfaceLoginController>();
        if (login != null && login.telaLogin.activeSelf) return "login";
        var noticias = UnityEngine.Object.FindObjectOfType<TelaNoticiasPrincipalController>();
        if (noticias != null && !noticias.avisoAguarde.activeSelf)
            return "notícias (" + AppData.StaticData.listaNoticias.Count + " itens" + (AppData.StaticData.bannerSuperior != null ? ", banner no topo)" : ")");
        return null;
    }
}
