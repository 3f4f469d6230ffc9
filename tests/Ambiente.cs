using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using GoogleMobileAds.Api;
using Microsoft.AspNetCore.Builder;
using Servidor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test: the server stand-in with a fresh store, a clean engine and data folder, the app's
/// statics as at a first start, and the example's scenes.
/// </summary>
public abstract class TesteApp : IDisposable {

    static WebApplication _servidor;
    /// <summary>
    /// A new folder name per test instance, so saved files and PlayerPrefs from one test are never
    /// seen by the next.
    /// </summary>
    readonly string _pasta = Path.Combine(Path.GetTempPath(), "testes-app-" + Guid.NewGuid().ToString("N"));

    protected static Loja Loja => ServidorStandIn.Loja;

    protected TesteApp() {
        if (_servidor == null) {
            _servidor = ServidorStandIn.Iniciar(0);
            // Set only once, together with the server; the port is read back from ServidorStandIn
            // after Iniciar.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ServidorStandIn.Porta);
        } else {
            ServidorStandIn.Recarregar();
        }
        Host.Reset(_pasta);
        Host.Version = "2.1";
        // The snapshot is taken only on the first test, right after Host.Reset, so it holds the
        // values of a first start before any test has changed them.
        if (_estaticos == null) {
            _estaticos = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(AppController).Assembly.GetTypes()) {
                // Generic type definitions and types whose names contain '<' are skipped before
                // their static fields are read.
                if (t.IsGenericTypeDefinition || t.Name.Contains('<')) continue;
                // Runs the static constructor first, so the snapshot records initialised values
                // and not defaults that would be replaced later.
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Only static fields that can be reassigned are recorded; consts and readonly
                    // statics keep whatever they hold.
                    if (!f.IsLiteral && !f.IsInitOnly) _estaticos[f] = f.GetValue(null);
                }
            }
        }
        // The app's statics as at a first start (collections copied, as the app fills them).
        foreach (KeyValuePair<FieldInfo, object> e in _estaticos) {
            // Arrays and other cloneables are cloned and collections rebuilt through their copy
            // constructor, so a test that fills them leaves the snapshot intact; strings and all
            // other objects are restored by reference, so changes inside such an object would
            // carry over.
            e.Key.SetValue(null, e.Value is ICloneable c && !(e.Value is string) ? c.Clone()
                : e.Value is System.Collections.ICollection ? Activator.CreateInstance(e.Value.GetType(), e.Value) : e.Value);
        }
        FacebookStandIn.Reset();
        OneSignalStandIn.Reset();
        GoogleMobileAdsStandIn.Fail = false;
        Cenas.Registrar();
    }

    static Dictionary<FieldInfo, object> _estaticos;

    protected static void SalvarLogin(string email, string senha) {
        PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginNormal, 1);
        PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Email, email);
        PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Senha, senha);
    }

    protected static TelasController Telas => TelasController.instance;

    /// <summary>
    /// User 1's saved e-mail login, from "Login" until the news screen shows its items.
    /// </summary>
    protected static void Entrar() {
        SalvarLogin("torcedor@example.com", "senha123");
        Carregar("Login");
        // Login is done only once the next match is loaded and the news screen is up with its wait
        // notice hidden.
        Esperar(() => AppData.StaticData.proximaPartida != null && Telas != null && Telas.telaNoticiasPrincipalController.rootCanvas.activeSelf
            && !Telas.telaNoticiasPrincipalController.avisoAguarde.activeSelf, "a tela de notícias");
    }

    /// <summary>
    /// The cells a list shows.
    /// </summary>
    protected static T[] Celulas<T>(Component lista) where T : Component {
        // Only cells whose own GameObject is active count; hidden cells under the list are left
        // out.
        return lista.GetComponentsInChildren<T>().Where(c => c.gameObject.activeSelf).ToArray();
    }

    protected static void SemErros() {
        // Fails on any logged line that starts with "ERROR:", whatever its cause.
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));
    }

    protected static void Carregar(string cena) {
        SceneManager.LoadScene(cena);
        Host.RunFrame();
    }

    protected static void Esperar(Func<bool> condicao, string oQue, float segundos = 20f) {
        // RunUntil runs frames for up to the given seconds; on failure the message adds the last
        // 20 log lines to show where the app stopped.
        Assert.True(Host.RunUntil(condicao, segundos), "esperava: " + oQue + "\n" + string.Join("\n", Host.Logs.TakeLast(20)));
    }

    public void Dispose() {
        Host.Reset(_pasta);
        // An IOException while deleting is ignored, so a file still in use does not fail the test
        // that has already passed.
        try { Directory.Delete(_pasta, true); } catch (IOException) { }
    }
}
