using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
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
    readonly string _pasta = Path.Combine(Path.GetTempPath(), "testes-app-" + Guid.NewGuid().ToString("N"));

    protected static Loja Loja => ServidorStandIn.Loja;

    protected TesteApp() {
        if (_servidor == null) {
            _servidor = ServidorStandIn.Iniciar(0);
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ServidorStandIn.Porta);
        } else {
            ServidorStandIn.Recarregar();
        }
        Host.Reset(_pasta);
        Host.Version = "2.1";
        foreach (Type t in typeof(AppController).Assembly.GetTypes()) Reiniciar(t);
        Cenas.Registrar();
    }

    /// <summary>
    /// Static fields back to their defaults, then the static initializer again.
    /// </summary>
    static void Reiniciar(Type t) {
        if (t.IsGenericTypeDefinition || t.IsEnum || t.IsInterface || t.Name.Contains('<')) return;
        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
            if (!f.IsLiteral && !f.Name.Contains('<')) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
        t.TypeInitializer?.Invoke(null, null);
    }

    protected static void SalvarLogin(string email, string senha) {
        PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginNormal, 1);
        PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Email, email);
        PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Senha, senha);
    }

    protected static void Carregar(string cena) {
        SceneManager.LoadScene(cena);
        Host.RunFrame();
    }

    protected static void Esperar(Func<bool> condicao, string oQue, float segundos = 20f) {
        Assert.True(Host.RunUntil(condicao, segundos), "esperava: " + oQue);
    }

    public void Dispose() {
        Host.Reset(_pasta);
        try { Directory.Delete(_pasta, true); } catch (IOException) { }
    }
}
