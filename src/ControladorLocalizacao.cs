/*
 * Polls the device location in a coroutine and sends each reading to the webservice. While
 * location is disabled, startup exceeds 20 seconds, or the service fails, it retries every 5
 * seconds. After each send it waits tempoAtualizacaoAtual: 1 s at first, and 10 s once the server
 * reports a saved location. The loop ends, and the location service stops, once a location has
 * been saved and the check-in popup has been shown. Pausing the app stops the loop and the
 * service, and resuming starts the loop again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControladorLocalizacao : MonoBehaviour
{
    // Atributos e Propriedades:
    private static ControladorLocalizacao _myInstance;
    /// <summary>
    /// These flags are never reset, so after the check-in popup has been shown once, a restarted
    /// loop stops at the first saved location.
    /// </summary>
    private bool salvouLocalizacao;
    private bool mostrouCheckin;
    private float tempoAtualizacaoCurto = 1f;
    private float tempoAtualizacaoLongo = 10f;
    /// <summary>
    /// Starts at the short interval and is only ever raised to tempoAtualizacaoLongo; nothing here
    /// lowers it again.
    /// </summary>
    private float tempoAtualizacaoAtual = 1f;
    public static ControladorLocalizacao instance
    {
        get
        {
            if (_myInstance == null)
            {
                GameObject controlador = new GameObject("Controlador Localizacao");
                _myInstance = controlador.AddComponent<ControladorLocalizacao>();
            }

            return _myInstance;
        }
    }

    // Metodos:
    public void Initialize()
    {
        // Started by name, and stopped together with any other coroutines by StopAllCoroutines in
        // OnApplicationPause.
        StartCoroutine("GetLocalizacao");
    }

    private IEnumerator GetLocalizacao()
    {
        bool _stop = false;
        
        Debug.Log("*loc* Iniciando localizacao");
        while (!_stop)
        {
            Debug.Log("*loc* Iniciando local = " + Input.location.isEnabledByUser);
            // First, check if user has location service enabled
            if (!Input.location.isEnabledByUser)
            {
                yield return new WaitForSeconds(5.0f);
                continue;
            }

            // Start service before querying location
            Debug.Log("*loc* Start status: " + (Input.location.status == LocationServiceStatus.Stopped));
            if (Input.location.status == LocationServiceStatus.Stopped)
            {
                Input.location.Start();
                Debug.Log("*loc* Location Start");
            }
            
            // Wait until service initializes
            int maxWait = 20;
            // Waits up to 20 one-second steps. When maxWait reaches 0, the check below treats it
            // as a timeout and retries after 5 s.
            while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
            {
                Debug.Log("*loc* wait init");
                yield return new WaitForSeconds(1f);
                maxWait--;
            }

            // Service didn't initialize in 20 seconds
            if (maxWait < 1)
            {
                Debug.Log("Timed out, retry");
                yield return new WaitForSeconds(5.0f);
                continue;
            }

            // Connection has failed
            Debug.Log("*loc* Initialized");
            if (Input.location.status == LocationServiceStatus.Failed)
            {
                Debug.Log("Unable to determine device location");
                yield return new WaitForSeconds(5.0f);
                continue;
            }

            // Access granted and location value could be retrieved
            Debug.Log("Location:\nLat: " + Input.location.lastData.latitude + "\nLon: " + Input.location.lastData.longitude +
            "\nAlt: " + Input.location.lastData.altitude + "\nAcc: " + Input.location.lastData.horizontalAccuracy +
            "\nTim: " + Input.location.lastData.timestamp);
            
            // Enviar informacoes de localizacao
            WebserviceController.instance.EnviarDadosLocalizacaoUsuario(
                Input.location.lastData.longitude.ToString(),
                Input.location.lastData.latitude.ToString(),
                Input.location.lastData.horizontalAccuracy,
                (_json) => {
                    salvouLocalizacao = _json["SalvouLocalizacao"].AsBool;
                    Debug.Log("*loc* CHECK IN\nsalvou loc: " + salvouLocalizacao);
                    if (salvouLocalizacao)
                    {
                        // After the first saved location, polling slows from every 1 s to every 10
                        // s.
                        tempoAtualizacaoAtual = tempoAtualizacaoLongo;

                        if (_json["CheckIn"].AsBool && !mostrouCheckin)
                        {
                            mostrouCheckin = true;

                            // mostrouCheckin guards the popup, so it appears at most once in this
                            // component's lifetime.
                            PopupController.instance.MostrarPopupAvisoCheckIn(
                                _json["IdRequisito"].AsInt,
                                _json["Bar"]
                            );
                        }
                    }

                    // Both are needed to stop. For example, a location that is saved with no
                    // check-in keeps the loop polling every 10 s.
                    if (salvouLocalizacao && mostrouCheckin)
                    {
                        _stop = true;
                    }
                }
            );

            // Pega nova atualizacao depois do intervalo atual
            yield return new WaitForSeconds(tempoAtualizacaoAtual);
        }

        // Stop service if there is no need to query location updates continuously
        Debug.Log("*loc* Stop location");
        Input.location.Stop();
    }

    /// <summary>
    /// On pause, the coroutine and the location service both stop. On resume, Initialize starts a
    /// new loop with the flags and interval unchanged.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            StopAllCoroutines();

            Input.location.Stop();
        }
        else
        {
            Initialize();
        }
    }

    /// <summary>
    /// Quitting reuses the pause path, so the location service is stopped.
    /// </summary>
    void OnApplicationQuit()
    {
        OnApplicationPause(true);
    }
}
