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
        SceneManager.LoadScene(0);

        var teclado = new Thread(() => {
            while (Console.In.ReadLine() != null) Host.Post(() => Host.PressKey(KeyCode.Escape));
        });
        teclado.IsBackground = true;
        teclado.Start();

        Host.RunUntilQuit();
    }
}
