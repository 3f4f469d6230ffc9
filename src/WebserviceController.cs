/*
 * Wraps calls to the app's web service. Each public method fills a WWWForm, usually with Token
 * from GameData and IdTime from ConfiguracaoTime, adds a new WebserviceRequest component to this
 * object's GameObject, and gives it the endpoint URL and a callback. The callback receives the
 * reply text. Many callbacks treat a leading '!' as a failed request; other replies are parsed
 * with SimpleJSON and either passed to the caller's delegate or written into AppData.StaticData
 * lists and PlayerPrefs. Some flows span methods: TryLogin before AtualizaEULA, PegarLigas before
 * PegarRanking, and ConvidarUsuarioLigas leaving PlayerPrefs keys that pegarNoticiasPrincipais
 * sends and later clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using SimpleJSON;
using CustomHelpers;

/// <summary>
/// One component serves every caller through the singleton. Each call adds its own
/// WebserviceRequest component, so overlapping requests do not share a request object.
/// </summary>
public class WebserviceController : MonoBehaviour {
    private static WebserviceController _myInstance;

    public static WebserviceController instance {
        get {
            // Unity's overloaded == also reports a destroyed component as null. After the object
            // is destroyed, the next access builds a new "Webservice" GameObject and component
            // instead of returning the dead one.
            if (_myInstance == null) {
                GameObject obj = new GameObject("Webservice");
                _myInstance = obj.AddComponent<WebserviceController>();
            }
            return _myInstance;
        }
    }

    #region primeiro uso
    /// <summary>
    /// Pings TestePing without a form. onTest gets false with an empty tag for an empty or
    /// '!'-prefixed reply. It gets true when the lowercased reply contains "ok", and false with the
    /// "manutencao" tag when the reply contains "manutencao" instead. "ok" is tested first, so a
    /// reply holding both words counts as reachable.
    /// </summary>
    public void TestarConexao(Delegates.BoolStringDelegate onTest) {
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        
        req.Initialize(AppData.StaticData.webServicePath + "TestePing", delegate (string result) {
            if (string.IsNullOrEmpty(result) || result[0] == '!') {
                Debug.LogWarning("Teste de conexao erro:\n" + result);
                onTest(false,string.Empty);
            } else {
                Debug.Log("TESTE DE CONEXAO: " + result);
                if (result.ToLower().Contains("ok")) {
                    onTest(true, string.Empty);
                } else {
                    if (result.ToLower().Contains("manutencao")) {
                        onTest(false, "manutencao");
                    } else {
                        onTest(false, string.Empty);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Asks whether an account exists for the email. The callback gets only the Existe field, read
    /// as a bool.
    /// </summary>
    public void VerificaUsuarioExiste(string email, Delegates.BoolDelegate onReturn) {
        WWWForm Form = new WWWForm();
        Form.AddField("Email", email);
        Debug.Log("Verifica usuario existe\nemail: " + email);
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "VerificaUsuarioExiste", Form, delegate (string result) {
            JSONNode res = JSON.Parse(result);
            Debug.Log("--> resultado verifica usuario existe:\n" + result);
            onReturn(res["Existe"].AsBool);
        });
    }

    /// <summary>
    /// Creates an email account. When Sucesso is true the server's Token goes to onCadastro;
    /// otherwise its Mensagem goes to onError. The Facebook id and token fields are always added,
    /// carrying whatever strings the caller passes.
    /// </summary>
    public void TryCadastro(string email, string password, string nome, string idFacebook, string tokenFacebook, int idTime, Delegates.StringDelegate onCadastro, Delegates.StringDelegate onError) {
        WWWForm Form = new WWWForm();
        Form.AddField("Email", email);
        Form.AddField("Senha", password);
        Form.AddField("Nome", nome);
        Form.AddField("IdFacebook", idFacebook);
        Form.AddField("TokenFacebook", tokenFacebook);
        Form.AddField("VersaoApp", Application.version);
        Form.AddField("IdTime", idTime);
        // Logs only whether a password was given (True or False from the negated IsNullOrEmpty),
        // not the password itself.
        Debug.Log("Criando cadastro:\nemail: " + email + "\nsenha: " + !string.IsNullOrEmpty(password) + "\nnome: " + nome + "\nid facebook: " + idFacebook + "\ntoken: " + tokenFacebook + "\nversao app: " + Application.version + "\nid time: "+idTime);
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "CriarConta", Form, delegate (string result) {
            JSONNode res = JSON.Parse(result);
            Debug.Log("resultado cadastro:\n" + result);
            if (res["Sucesso"].AsBool) {
                onCadastro(res["Token"]);
            } else {
                onError(res["Mensagem"]);
            }
        });
    }

    /// <summary>
    /// Posts to CriarContaFacebook, the endpoint CadastrarComFacebook also uses, but without the V2
    /// and VersaoApp fields. Any failure, from the server or the transport, reaches onError as one
    /// fixed message rather than the server's Mensagem.
    /// </summary>
    public void TryLoginFacebook(string email, string idFacebook, string nome, string tokenFacebook, Delegates.StringDelegate onLogin, Delegates.StringDelegate onError) {
        Debug.Log("Fazendo login pelo facebook:\nemail: " + email + "\nid: " + idFacebook + "\nnome: "+ nome+"\nToken: "+tokenFacebook);
        WWWForm form = new WWWForm();
        // A null email is sent as an empty string, so the Email field is always present.
        form.AddField("Email", !string.IsNullOrEmpty(email)?email:string.Empty);
        form.AddField("IdFacebook", idFacebook);
        form.AddField("Nome", nome);
        form.AddField("TokenFacebook", tokenFacebook);
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "CriarContaFacebook", form, delegate (string result) {
            Debug.Log("LOGIN POR FACE:\n"+result);
            JSONNode res = JSON.Parse(result);
            // Because && short-circuits, a '!'-prefixed reply fails without Sucesso being read.
            if (result[0] != '!' && res["Sucesso"].AsBool) {
                onLogin(res["Token"]);
            } else {
                onError("Não foi possível conectar a servidor, tente novamente mais tarde");
            }
        });
    }
    #endregion

    #region dados gerais
    /// <summary>
    /// Fetches the startup data from PegarDados and tries up to twice more when the reply starts
    /// with '!'. A success passes the raw reply text to onGetData. Three failures in a row pass an
    /// empty string, which is the only failure signal callers get. IdOneSignal is added only when
    /// it is non-empty.
    /// </summary>
    public void PegarDadosIniciais(string idOneSignal, Delegates.StringDelegate onGetData) {
        WWWForm _form = new WWWForm();
        Debug.Log("token = " + GameData.token);
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);  
        Debug.Log("------> " + ConfiguracaoTime.instance.idTime);
        _form.AddField("VersaoApp", Application.version);
        _form.AddField("TipoCelular", SystemInfo.deviceModel);
        _form.AddField("VersaoAndroid", SystemInfo.operatingSystem);
        if (!string.IsNullOrEmpty(idOneSignal)) {
            _form.AddField("IdOneSignal", idOneSignal);
        }
        Debug.Log("versao app = " + Application.version+" - initial data token: "+GameData.token+"\nconectando: "+AppData.StaticData.webServicePath+"PegarDados");
        WebserviceRequest _request = gameObject.AddComponent<WebserviceRequest>();
        // The retries reuse the same request component and the same form. Each attempt starts
        // inside the previous callback, so the attempts run one after another. Trace: a '!' reply,
        // then another '!' reply, then a JSON reply gives onGetData(result3); three '!' replies
        // give onGetData("").
        _request.Initialize(AppData.StaticData.webServicePath+"PegarDados", _form, delegate (string result) {
            if (result[0] == '!') {
                Debug.Log("pegar dados, tentativa 2");
                _request.Initialize(AppData.StaticData.webServicePath + "PegarDados", _form, delegate (string result2) {
                    if (result2[0] == '!') {
                        Debug.Log("pegar dados, tentativa 3");
                        _request.Initialize(AppData.StaticData.webServicePath + "PegarDados", _form, delegate (string result3) {
                            if (result3[0] == '!') {
                                // The warning logs the first attempt's reply, not the third's.
                                Debug.LogWarning("Erro ao pegar dados iniciais:\n" + result);
                                onGetData(string.Empty);
                            } else {
                                onGetData(result3);
                            }
                        });
                    } else {
                        onGetData(result2);
                    }
                });
            } else {
                onGetData(result);
            }
        });
    }

    /// <summary>
    /// Appends one ObjetoTimeData per entry of Times to AppData.StaticData.listaTimes, with id from
    /// "id", nome from "time" and no image yet. Nothing here clears the list, so a second call adds
    /// the teams again. onFinish runs after the loop.
    /// </summary>
    public void pegarTimes(Delegates.EmptyDelegate onFinish) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        WebserviceRequest _request = gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "pegarTimes?Token=" + GameData.token);
        _request.Initialize(AppData.StaticData.webServicePath+ "pegarTimes", _form, delegate (string result) {
            Debug.Log("Times:\n"+result);
            JSONNode _json = JSON.Parse(result);
            foreach(JSONNode time in _json["Times"].AsArray) {
                ObjetoTimeData novoTime = new ObjetoTimeData() {
                    id = time["id"].AsInt,
                    nome = time["time"],
                    image = null
                };
                AppData.StaticData.listaTimes.Add(novoTime);
            }
            onFinish();
        });
    }

    /// <summary>
    /// Sends the chosen default team. The waiting popup is opened here and this method never closes
    /// it, so the onOk or onError handler has to dismiss it. Both callbacks get the server's
    /// Mensagem.
    /// </summary>
    public void idTimePadraoEscolhido(int idTime, Delegates.StringDelegate onOk, Delegates.StringDelegate onError) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", idTime);  
        Debug.Log("executou on padrão escolhido");
        WebserviceRequest _request = gameObject.AddComponent<WebserviceRequest>();
        PopupController.instance.MostrarAguarde();
        
        _request.Initialize(AppData.StaticData.webServicePath + "idTimePadraoEscolhido", _form, delegate (string result){
            Debug.Log("Result: " + result);
            JSONNode _json = JSON.Parse(result);
            if (_json["Sucesso"].AsBool) {
                onOk(_json["Mensagem"]);
            } else {
                onError(_json["Mensagem"]);
            }
        });
    }

    /// <summary>
    /// Posts the same fields to the same idTimePadraoEscolhido endpoint as the method above. The
    /// only difference is that onOk is called with no argument.
    /// </summary>
    public void idTimeAtivado(int idTime, Delegates.EmptyDelegate onOk, Delegates.StringDelegate onError) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", idTime);
        Debug.Log("executou id time ativado");
        WebserviceRequest _request = gameObject.AddComponent<WebserviceRequest>();
        PopupController.instance.MostrarAguarde();
        
        _request.Initialize(AppData.StaticData.webServicePath + "idTimePadraoEscolhido", _form, delegate (string result) {
            Debug.Log("Result: " + result);
            JSONNode _json = JSON.Parse(result);
            if (_json["Sucesso"].AsBool) {
                onOk();
            } else {
                onError(_json["Mensagem"]);
            }
        });
    }

    /// <summary>
    /// Removes a team. onOk gets a fixed text instead of the server message, and onError gets
    /// Mensagem. Like the two methods above, it opens the waiting popup without closing it.
    /// </summary>
    public void idTimeRemover(int idTime, Delegates.StringDelegate onOk, Delegates.StringDelegate onError) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", idTime);
        Debug.Log("executou on remover time");
        WebserviceRequest _request = gameObject.AddComponent<WebserviceRequest>();
        PopupController.instance.MostrarAguarde();
        
        _request.Initialize(AppData.StaticData.webServicePath + "idTimeRemover", _form, delegate (string result) {
            Debug.Log("Result: " + result);
            JSONNode _json = JSON.Parse(result);
            if (_json["Sucesso"].AsBool) {
                onOk("Removido com sucesso");
            } else {
                onError(_json["Mensagem"]);
            }
        });
    }

    /// <summary>
    /// Splits the reply into TimesAtivados and TimesNaoAtivados. Each activated team's single
    /// ObjetoTimeData goes into both listaTimesAtivados and listaTodosTimes, so a change made
    /// through one list shows in the other. Non-activated teams go only into listaTodosTimes, with
    /// ativo false. Both lists are appended to and never cleared here.
    /// </summary>
    public void pegarTodosOsTimes(Delegates.EmptyDelegate onFinish) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);  
        WebserviceRequest _request = gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "pegarTodosOsTimes?Token=" + GameData.token+"&IdTime="+ ConfiguracaoTime.instance.idTime);
        _request.Initialize(AppData.StaticData.webServicePath + "pegarTodosOsTimes", _form, delegate (string result) {
            Debug.Log("Times:\n" + result);
            JSONNode _json = JSON.Parse(result);
            foreach (JSONNode time in _json["TimesAtivados"].AsArray) {
                ObjetoTimeData novoTime = new ObjetoTimeData() {
                    id = time["id"].AsInt,
                    nome = time["time"],
                    image = null,
                    ativo = true
                };
                AppData.StaticData.listaTimesAtivados.Add(novoTime);
                AppData.StaticData.listaTodosTimes.Add(novoTime);
            }
            foreach (JSONNode time in _json["TimesNaoAtivados"].AsArray) {
                ObjetoTimeData novoTime = new ObjetoTimeData() {
                    id = time["id"].AsInt,
                    nome = time["time"],
                    image = null,
                    ativo = false
                };
                AppData.StaticData.listaTodosTimes.Add(novoTime);
            }
            
            onFinish();
        });
    }

    /// <summary>
    /// Creates a new bet through CriarAposta. Success needs the lowercased reply to contain "true"
    /// and not start with '!'. The callback then gets IdAposta; otherwise it gets -1 as the failure
    /// marker. CriarNovoPalpite sends the same request.
    /// </summary>
    public void ComprarNovaAposta(Delegates.IntDelegate onApostaComprada) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "CriarAposta", _form, delegate (string result) {
            Debug.Log("comprar aposta:\n" + result);
            if (result.ToLower().Contains("true") && result[0] != '!') {
                JSONNode _json = JSON.Parse(result);
                onApostaComprada(_json["IdAposta"].AsInt);
            } else {
                Debug.LogWarning("Erro ao comprar aposta");
                onApostaComprada(-1);
            }
        });
    }

    /// <summary>
    /// Updates a bet through AtualizarAposta. Escalacao and Goleadores are added only for non-null,
    /// non-empty lists, so an empty list omits the field entirely. The lineup string is built with
    /// a limit of 11 players, the scorers with int.MaxValue.
    /// </summary>
    public void SalvarAposta(AppData.DataTypes.Palpite aposta, Delegates.BoolDelegate onApostaSalva) {
        WWWForm _form = new WWWForm();
        _form.AddField("Id", aposta.id);
        _form.AddField("GolsFavor", aposta.placarMeuTime);
        _form.AddField("GolsContra", aposta.placarOponente);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        if (aposta.jogadores != null && aposta.jogadores.Count > 0) {
            _form.AddField("Escalacao", Conversoes.JogadorListToString(aposta.jogadores, 11));
        }
        if (aposta.goleadores != null && aposta.goleadores.Count > 0) {
            _form.AddField("Goleadores", Conversoes.JogadorListToString(aposta.goleadores, int.MaxValue));
        }
        _form.AddField("Token", GameData.token);
        Debug.Log("salvando aposta " + aposta.id);
        Debug.Log("- escalacao: " + Conversoes.JogadorListToString(aposta.jogadores, 11));
        Debug.Log("- goleadores: "+Conversoes.JogadorListToString(aposta.goleadores, int.MaxValue));
        Debug.Log("- form: " + _form.ToString());
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "AtualizarAposta", _form, delegate (string result) {
            // Any "true" in the lowercased reply counts as saved. A '!' error text that lacks
            // "true" falls to the failure branch.
            if (result.ToLower().Contains("true")) {
                onApostaSalva(true);
            } else {
                Debug.LogWarning("Erro ao salvar aposta: " + result);
                onApostaSalva(false);
            }
        });
    }

    /// <summary>
    /// Forwards only the id and the two scores of the palpite to the overload below.
    /// </summary>
    public void SalvarPalpitePlacar(AppData.DataTypes.Palpite palpite, Delegates.BoolDelegate onPalpiteSalvo) {
        SalvarPalpitePlacar(palpite.id, palpite.placarMeuTime, palpite.placarOponente, onPalpiteSalvo);
    }

    /// <summary>
    /// Saves the score guess, with three outcomes. A '!'-prefixed reply shows a connection-error
    /// popup. A reply containing "true" in any case succeeds. Anything else is parsed and its
    /// Mensagem shown in a popup. onPalpiteSalvo gets false in both failure cases, and the
    /// escalacao and gols variants below follow the same pattern.
    /// </summary>
    public void SalvarPalpitePlacar(int idPalpite, int placarMeuTime, int placarOponente, Delegates.BoolDelegate onPalpiteSalvo) {
        WWWForm _form = new WWWForm();
        _form.AddField("Id", idPalpite);
        _form.AddField("GolsFavor", placarMeuTime);
        _form.AddField("GolsContra", placarOponente);
        _form.AddField("Token", GameData.token);
        Debug.Log("salvando placar do palpite: " + idPalpite);

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "SalvarPalpitePlacar", _form, delegate (string result) {
            if (result[0] == '!') {
                Debug.LogWarning("Erro de conexao: " + result);
                PopupController.instance.MostrarAviso("Erro de conexão, verifique sua internet ou tente mais tarde");
                onPalpiteSalvo(false);
            } else {
                if (result.ToLower().Contains("true")) {
                    onPalpiteSalvo(true);
                } else {
                    JSONNode _json = JSON.Parse(result);
                    Debug.LogWarning("Erro ao salvar palpite: " + result);
                    PopupController.instance.MostrarAviso(_json["Mensagem"]);
                    onPalpiteSalvo(false);
                }
            }
        });
    }

    /// <summary>
    /// Forwards the id and jogadores to the overload below.
    /// </summary>
    public void SalvarPalpiteEscalacao(AppData.DataTypes.Palpite palpite, Delegates.BoolDelegate onPalpiteSalvo) {
        SalvarPalpiteEscalacao(palpite.id, palpite.jogadores, onPalpiteSalvo);
    }

    /// <summary>
    /// Uses the same three-way result handling as SalvarPalpitePlacar. The player ids are joined by
    /// AppData.Methods.IdsJogadoresParaString with limit int.MaxValue, not the 11 that SalvarAposta
    /// and SalvarPalpite use for Escalacao. The field is added unconditionally.
    /// </summary>
    public void SalvarPalpiteEscalacao(int idPalpite, List<AppData.DataTypes.Jogador> listaJogadores, Delegates.BoolDelegate onPalpiteSalvo) {
        WWWForm _form = new WWWForm();
        _form.AddField("Id", idPalpite);
        _form.AddField("Escalacao", AppData.Methods.IdsJogadoresParaString(listaJogadores, int.MaxValue));
        _form.AddField("Token", GameData.token);
        Debug.Log("salvando escalacao do palpite: " + idPalpite);

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "SalvarPalpiteEscalacao", _form, delegate (string result) {
            if (result[0] == '!') {
                Debug.LogWarning("Erro de conexao: " + result);
                PopupController.instance.MostrarAviso("Erro de conexão, verifique sua internet ou tente mais tarde");
                onPalpiteSalvo(false);
            } else {
                if (result.ToLower().Contains("true")) {
                    onPalpiteSalvo(true);
                } else {
                    JSONNode _json = JSON.Parse(result);
                    Debug.LogWarning("Erro ao salvar palpite: " + result);
                    PopupController.instance.MostrarAviso(_json["Mensagem"]);
                    onPalpiteSalvo(false);
                }
            }
        });
    }

    /// <summary>
    /// Forwards the id and goleadores to the overload below.
    /// </summary>
    public void SalvarPalpiteGols(AppData.DataTypes.Palpite palpite, Delegates.BoolDelegate onPalpiteSalvo) {
        SalvarPalpiteGols(palpite.id, palpite.goleadores, onPalpiteSalvo);
    }

    /// <summary>
    /// Works like SalvarPalpiteEscalacao but sends the ids under Goleadores to SalvarPalpiteGols.
    /// Its log line reuses the escalacao wording.
    /// </summary>
    public void SalvarPalpiteGols(int idPalpite, List<AppData.DataTypes.Jogador> listaJogadores, Delegates.BoolDelegate onPalpiteSalvo) {
        WWWForm _form = new WWWForm();
        _form.AddField("Id", idPalpite);
        _form.AddField("Goleadores", AppData.Methods.IdsJogadoresParaString(listaJogadores, int.MaxValue));
        _form.AddField("Token", GameData.token);
        Debug.Log("salvando escalacao do palpite: " + idPalpite);

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "SalvarPalpiteGols", _form, delegate (string result) {
            if (result[0] == '!') {
                Debug.LogWarning("Erro de conexao: " + result);
                PopupController.instance.MostrarAviso("Erro de conexão, verifique sua internet ou tente mais tarde");
                onPalpiteSalvo(false);
            } else {
                if (result.ToLower().Contains("true")) {
                    onPalpiteSalvo(true);
                } else {
                    JSONNode _json = JSON.Parse(result);
                    Debug.LogWarning("Erro ao salvar palpite: " + result);
                    PopupController.instance.MostrarAviso(_json["Mensagem"]);
                    onPalpiteSalvo(false);
                }
            }
        });
    }

    /// <summary>
    /// Registers the push player id for the current token. The result is only logged, and a
    /// lowercase "ok" anywhere in the reply counts as saved. There is no callback, so callers never
    /// learn of a failure.
    /// </summary>
    public void SalvarIdOneSignal (string playerId) {
        WWWForm _form = new WWWForm();
        _form.AddField("PlayerId", playerId);
        _form.AddField("Token", GameData.token);
        Debug.Log("salvando player ID do OneSignal");

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath+"salvarIdOneSignal", _form, delegate (string result) {
            if (result.ToLower().Contains("ok")) {
                Debug.Log("Id One Signal salvo no banco");
            } else {
                Debug.LogError("Erro ao salvar Id One Signal:\n"+result);
            }
        });
    }

    /// <summary>
    /// Redeems an invite code. onConvite gets Sucesso and Mensagem straight from the parsed reply.
    /// </summary>
    public void InserirConvite(string convite, Delegates.BoolStringDelegate onConvite) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("Codigo", convite);

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "inserirCodigoConvite", _form, delegate (string result) {
            JSONNode _json = JSON.Parse(result);
            onConvite(_json["Sucesso"].AsBool, _json["Mensagem"]);
        });
    }

    /// <summary>
    /// Same request and result rule as ComprarNovaAposta: IdAposta on success, -1 otherwise.
    /// </summary>
    public void CriarNovoPalpite(Delegates.IntDelegate onPalpiteComprado) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime); 
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath+"CriarAposta",_form, delegate (string result) {
            Debug.Log("comprar palpite:\n" + result);
            if (result.ToLower().Contains("true") && result[0] != '!') {
                JSONNode _json = JSON.Parse(result);
                onPalpiteComprado(_json["IdAposta"].AsInt);
            } else {
                Debug.LogWarning("Erro ao comprar aposta");
                onPalpiteComprado(-1);
            }
        });
    }

    /// <summary>
    /// Works like SalvarAposta, but first opens the waiting popup, which is not closed here. The id
    /// strings come from the palpite's own IdsJogadoresParaString(11) and
    /// IdsGoleadoresParaString(int.MaxValue).
    /// </summary>
    public void SalvarPalpite(AppData.DataTypes.Palpite palpite, Delegates.BoolDelegate onPalpiteSalvo) {
        PopupController.instance.MostrarAguarde();
        WWWForm _form = new WWWForm();
        _form.AddField("Id", palpite.id);
        _form.AddField("GolsFavor", palpite.placarMeuTime);
        _form.AddField("GolsContra", palpite.placarOponente);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        if (palpite.jogadores != null && palpite.jogadores.Count > 0) {
            _form.AddField("Escalacao", palpite.IdsJogadoresParaString(11));
        }
        if (palpite.goleadores != null && palpite.goleadores.Count > 0) {
            _form.AddField("Goleadores", palpite.IdsGoleadoresParaString(int.MaxValue));
        }
        _form.AddField("Token", GameData.token);
        Debug.Log("salvando aposta " + palpite.id);
        Debug.Log("- escalacao: " + palpite.IdsJogadoresParaString(11));
        Debug.Log("- goleadores: " + palpite.IdsGoleadoresParaString(int.MaxValue));
        Debug.Log("- form: " + _form.ToString());
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "AtualizarAposta", _form, delegate (string result) {
            if (result.ToLower().Contains("true")) {
                onPalpiteSalvo(true);
            } else {
                Debug.LogWarning("Erro ao salvar aposta: " + result);
                onPalpiteSalvo(false);
            }
        });
    }

    /// <summary>
    /// Loads one page of a ranking. With facebook false it calls PegarRanking and writes into
    /// AppData.StaticData.rankings[idLiga].rankings[rankingIndex]. With facebook true it calls
    /// pegarAmigosFacebook, adds the Facebook token and id, and writes into
    /// rankingFacebook.rankings[rankingIndex]. The target must already hold the league key and an
    /// entry at rankingIndex when the reply arrives. Rows and invited users are appended, and
    /// nothing here clears them.
    /// </summary>
    public void PegarRanking(int idLiga, int rankingIndex, int pagina, int quant, bool facebook, int diminuiMes, Delegates.RankingDelegate onGetRanking) {
        WWWForm _form = new WWWForm();
        string funcao = "PegarRanking";
        string url = AppData.StaticData.webServicePath + funcao;
        _form.AddField("NumResultados", quant.ToString());
        _form.AddField("Pagina", pagina.ToString());
        _form.AddField("TipoRanking", rankingIndex.ToString());
        _form.AddField("IdLiga", idLiga.ToString());
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        _form.AddField("Token", GameData.token);
        if (facebook) {
            funcao = "pegarAmigosFacebook";
            _form.AddField("TokenUser", ControladorFacebook.token);
            _form.AddField("IdFacebook", AppData.StaticData.idFacebook);
            _form.AddField("DiminuiMes", diminuiMes.ToString());
            // This query-string URL is built only for the log line. The request itself uses
            // webServicePath + funcao with the form fields.
            url = url + "?NumResultados=" + quant.ToString() + "&Pagina=" + pagina.ToString() + "&TipoRanking=" + rankingIndex.ToString() + "&IdLiga=" + idLiga.ToString() + "&IdTime=" + ConfiguracaoTime.instance.idTime.ToString() + "&Token=" + GameData.token + "&TokenUser=" + ControladorFacebook.token + "&IdFacebook=" + AppData.StaticData.idFacebook + "&DiminuiMes=" + diminuiMes.ToString() + "";
            Debug.Log(url);
        } else {
            url = url + "?NumResultados=" + quant.ToString() + "&Pagina=" + pagina.ToString() + "&TipoRanking=" + rankingIndex.ToString() + "&IdLiga=" + idLiga.ToString() + "&IdTime=" + ConfiguracaoTime.instance.idTime.ToString() + "&Token=" + GameData.token + "&DiminuiMes=" + diminuiMes.ToString() + "";
            Debug.Log(url);
        }

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + funcao, _form, delegate (string result) {
            Debug.Log("-> pegar ranking pag " + pagina + " tipo " + rankingIndex + " liga " + idLiga + ":\n" + result.Replace("{", "\n{"));
            JSONNode _json = JSON.Parse(result);
            // A reply that does not parse reports (false, true): no more pages, and the second
            // flag set, which happens only on this path.
            if (_json == null) {
                Debug.Log("Erro ao pegar ranking: " + result);
                onGetRanking(false, true);
            } else {
                if (facebook) {
                    AppData.StaticData.rankingFacebook.rankings[rankingIndex].temMais = _json["TemMais"].AsBool;
                    AppData.StaticData.rankingFacebook.rankings[rankingIndex].pontos = _json["Pontos"].AsInt;
                    AppData.StaticData.rankingFacebook.rankings[rankingIndex].posicao = _json["Posicao"].AsInt;
                } else {
                    AppData.StaticData.rankings[idLiga].rankings[rankingIndex].temMais = _json["TemMais"].AsBool;
                    AppData.StaticData.rankings[idLiga].rankings[rankingIndex].pontos = _json["Pontos"].AsInt;
                    AppData.StaticData.rankings[idLiga].rankings[rankingIndex].posicao = _json["Posicao"].AsInt;
                }
                // Rows carry absolute positions computed from a 1-based page number. For example,
                // pagina 3 with quant 20 starts at (3-1)*20+1 = 41, so the rows get 41, 42 and so
                // on in reply order.
                int posicao = (pagina - 1) * quant + 1;
                foreach (JSONNode user in _json["Lista"].AsArray) {
                    int idUser = user["id_user"].AsInt;
                    string nome = user["name"];
                    string idFacebook = user["id_facebook"];
                    int pontos = user["score"].AsInt;
                    int pos = posicao;
                    posicao++;
                    ObjetoRankingData ranking = new ObjetoRankingData() {
                        id = idUser,
                        nome = nome,
                        idFacebook = idFacebook,
                        pontos = pontos,
                        posicao = pos,
                        foto = null
                    };
                    if (facebook) {
                        AppData.StaticData.rankingFacebook.rankings[rankingIndex].ranking.Add(ranking);
                    } else {
                        AppData.StaticData.rankings[idLiga].rankings[rankingIndex].ranking.Add(ranking);
                    }
                }
                // Invited users are read only when the node exists and its array is not empty. Each
                // one is stored with estado 1.
                if (_json["Convidados"] != null && _json["Convidados"].AsArray.Count != 0) {
                    foreach (JSONNode convidado in _json["Convidados"].AsArray) {
                        int idUser = convidado["id_user"].AsInt;
                        string nome = convidado["name"];
                        string idFacebook = convidado["id_facebook"];
                        LigasBuscaData user = new LigasBuscaData {
                            id = idUser,
                            nome = nome,
                            idFacebook = idFacebook,
                            estado = 1,
                            foto = null
                        };
                        if (facebook) {
                            AppData.StaticData.rankingFacebook.rankings[rankingIndex].convidados.Add(user);
                        } else {
                            AppData.StaticData.rankings[idLiga].rankings[rankingIndex].convidados.Add(user);
                        }
                    }
                }

                // A null onGetRanking is tolerated. Otherwise it gets TemMais and false.
                if (onGetRanking != null) {
                    onGetRanking(_json["TemMais"].AsBool, false);
                }
            }
        });
    }

    /// <summary>
    /// A static coroutine that the caller must start with StartCoroutine. It downloads photoURL
    /// with WWW and calls onReturn only when the download reports no error and yields a texture. On
    /// failure it only logs, so onReturn is never called.
    /// </summary>
    public static IEnumerator pegarFotoRanking(string idFacebook, string photoURL, Delegates.Texture2DDelegate onReturn) {
        WWW _www = new WWW(photoURL);
        yield return _www;
        if (!string.IsNullOrEmpty(_www.error)) {
            Debug.LogWarning("Erro ao baixar textura:\n" + _www.error + "\nCaminho: \"" + _www.url + "\"");
        } else {
            if (_www.texture == null) {
                Debug.LogWarning("Textura baixada veio vazia:\n" + _www.error + "\nCaminho: " + _www.url);
            } else {
                onReturn(_www.texture);
            }
        }
    }

    /// <summary>
    /// Loads the per-match point breakdown for the month offset diminuiMes. Each reply replaces
    /// listaRankingDetalhes with a new list. onFinish gets the row count and the Extras value.
    /// </summary>
    public void PegarRankingDetalhes (int diminuiMes ,Delegates.TwoIntDelegate onFinish) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        _form.AddField("DiminuiMes", diminuiMes);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "selecionaApostasPontosUsuario?Token=" + GameData.token+"&IdTime="+ ConfiguracaoTime.instance.idTime+"&DiminuiMes="+ diminuiMes.ToString());
        _req.Initialize(AppData.StaticData.webServicePath + "selecionaApostasPontosUsuario", _form, delegate (string result) {
            Debug.Log(result);
            JSONNode _json = JSON.Parse(result);
            AppData.StaticData.listaRankingDetalhes = new List<ObjetoRankingDetalhesData>(_json["Lista"].Count);
            foreach (JSONNode rankingDetalhesEnviado in _json["Lista"].AsArray) {
                ObjetoRankingDetalhesData _novoRankingDetalhes = new ObjetoRankingDetalhesData();

                // ToString gives the quoted JSON text. Turning the quotes into spaces and
                // splitting on spaces leaves an empty piece 0 and the date at piece 1. A value
                // shaped YYYY-MM-DD hh:mm:ss therefore yields YYYY-MM-DD, which the next lines
                // reorder into DD/MM/YYYY.
                string texto = rankingDetalhesEnviado["data"].ToString().Replace('"', ' ');
                string[] partesData = texto.Split(' ');
                partesData = partesData[1].Split('-');

                texto = partesData[2] + "/" + partesData[1] + "/" + partesData[0];

                _novoRankingDetalhes.data = texto;

                // The same quote-to-space replacement leaves a space at each end of the adversary
                // text.
                texto = rankingDetalhesEnviado["adversary"].ToString().Replace('"', ' ');

                _novoRankingDetalhes.adversario = texto;
                _novoRankingDetalhes.placar = rankingDetalhesEnviado["match_score"].AsInt.ToString();
                _novoRankingDetalhes.escalacao = rankingDetalhesEnviado["escalation"].AsInt.ToString();
                _novoRankingDetalhes.gols = rankingDetalhesEnviado["goals"].AsInt.ToString();
                // pontos is the sum of the three parts. For example, match_score 3, escalation 2
                // and goals 1 give "6".
                _novoRankingDetalhes.pontos = (rankingDetalhesEnviado["match_score"].AsInt + rankingDetalhesEnviado["escalation"].AsInt + rankingDetalhesEnviado["goals"].AsInt).ToString();

                AppData.StaticData.listaRankingDetalhes.Add(_novoRankingDetalhes);
            }
            onFinish(_json["Lista"].Count, _json["Extras"].AsInt);
        });

    }

    /// <summary>
    /// Loads a page of promotions from PegarPromocoesMyTeam. A parsable reply stores Codigo and
    /// TemMais in StaticData and appends one ObjetoBaresData per entry to listaBares, which is
    /// never cleared here. An empty Lista reports (false, "Não existem promoções"), and an
    /// unparsable reply reports (false, "Erro inesperado").
    /// </summary>
    public void PegarBares(int pagina, int quant, Delegates.BaresDelegate onGetBares) { //Pegar Bares
        WWWForm _form = new WWWForm();
        _form.AddField("NumResultados", quant.ToString());
        _form.AddField("Pagina", pagina.ToString());
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        // This URL is built only for the two log lines. The request goes to webServicePath +
        // "PegarPromocoesMyTeam".
        string url = "http://server.example/public/PegarPromocoesMyTeam";
        url = url + "?NumResultados=" + quant.ToString() + "&Pagina=" + pagina.ToString() + "&Token=" + GameData.token + "&IdTime=" + ConfiguracaoTime.instance.idTime;
        Debug.Log(" ---------- aqui ----------");
        Debug.Log(url);

        _req.Initialize(AppData.StaticData.webServicePath + "PegarPromocoesMyTeam", _form, delegate (string result)
        {
            Debug.Log("-> pegar bares pag " + pagina+ ":\n" + result.Replace("{", "\n{"));
            JSONNode _json = JSON.Parse(result);
            if (_json == null) {
                Debug.Log("Erro ao pegar bares: " + result);
                onGetBares(false, "Erro inesperado");
            } else {
                AppData.StaticData.codigoUsuario = _json["Codigo"];
                List<ObjetoBaresData> _novaLista = new List<ObjetoBaresData>(_json["Lista"].AsArray.Count);
                AppData.StaticData.temMaisBares = _json["TemMais"].AsBool;
                Debug.Log("==> webservice: static "+ AppData.StaticData.temMaisBares + ", json: "+ _json["TemMais"].AsBool);
                if (_json["Lista"].AsArray.Count > 0) {
                    foreach (JSONNode barEnviado in _json["Lista"].AsArray) {
                        ObjetoBaresData _novoBar = new ObjetoBaresData() {
                            id = barEnviado["id"].AsInt,
                            id_bar = barEnviado["id_bar"].AsInt,
                            nome = barEnviado["titulo"],
                            endereco = barEnviado["endereco"],
                            descricao = barEnviado["descricao"],
                            adversario = barEnviado["adversario"],
                            isMandante = barEnviado["is_mandante"].AsBool,
                            dataInicio = barEnviado["data_hora_inicio"],
                            dataFim = barEnviado["data_hora_fim"],
                            codigo = barEnviado["cod_usuario"],
                            status = (AppData.DataTypes.StatusPromocao)barEnviado["status"].AsInt,
                            resultado = string.Empty,
                            requisitos = new AppData.DataTypes.RequisitoPromocao[barEnviado["requisito"].Count],
                            foto = null
                        };

                        // The photo loads through MidiaController. When the texture arrives, a
                        // sprite with a centred pivot and the full texture rect is written onto
                        // the object already in the list. foto stays null until then and may still
                        // be null when onGetBares runs.
                        MidiaController.instance.PegarTextura("http://server.example/upload/fotos_bar/" + barEnviado["id_bar"]+"/"+barEnviado["foto"], delegate (Texture tex2D) {
                            _novoBar.foto = Sprite.Create(
                            (Texture2D)tex2D,
                            new Rect(0f, 0f, tex2D.width, tex2D.height),
                            Vector2.one * .5f
                            );
                        });


                        // requisitos was sized from the same requisito count, so each index is
                        // filled exactly once.
                        for(int i=0; i< barEnviado["requisito"].Count; i++) {
                            _novoBar.requisitos[i] = new AppData.DataTypes.RequisitoPromocao();
                            _novoBar.requisitos[i].idPromocao = barEnviado["requisito"][i]["idPromocao"].AsInt;
                            _novoBar.requisitos[i].idRequisito = barEnviado["requisito"][i]["idRequisito"].AsInt;
                            _novoBar.requisitos[i].descricao = barEnviado["requisito"][i]["descricao"];
                            _novoBar.requisitos[i].status = barEnviado["requisito"][i]["status"].AsInt;
                            _novoBar.requisitos[i].isCheckIn = barEnviado["requisito"][i]["isCheckIn"].AsBool;
                        }

                        AppData.StaticData.listaBares.Add(_novoBar);
                    }

                    if (onGetBares != null) {
                        onGetBares(true, string.Empty);
                    }
                } else {
                    onGetBares(false, "Não existem promoções");
                }
            }
        });
    }

    /// <summary>
    /// Loads one promotion and, when executaCheckIn is true, then marks its check-in through
    /// ModificaRequisitoCheckIn. Both request components are added up front, and the second is used
    /// only on the check-in path. If the check-in fails, a popup is shown and onFinish is not
    /// called.
    /// </summary>
    public void PegarBar(int idPromocao, Delegates.ObjetoBaresDataDelegate onFinish, bool executaCheckIn = true) { //Pegar Bares
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        _form.AddField("IdPromocao", idPromocao);

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        WebserviceRequest _reqCheckIn = gameObject.AddComponent<WebserviceRequest>();
        JSONNode _json = null;
        Debug.Log("" + AppData.StaticData.webServicePath + "PegarPromocaoMyTeam?Token=" + GameData.token + "&IdTime=" + ConfiguracaoTime.instance.idTime + "&IdPromocao=" + idPromocao);

        _req.Initialize(AppData.StaticData.webServicePath + "PegarPromocaoMyTeam", _form, delegate (string result)
        {
            _json = JSON.Parse(result);
            Debug.Log(_json["Lista"].AsArray.Count);
            Debug.Log(_json["Lista"].AsArray);
            Debug.Log(_json["Lista"]);
            ObjetoBaresData _novoBar = null;
            // If Lista holds several entries, the last one wins. An empty Lista leaves _novoBar
            // null, and without check-in that null is what onFinish receives.
            foreach (JSONNode barEnviado in _json["Lista"].AsArray) {
                Debug.Log("a");
                // Unlike PegarBares, the name here comes from nome_bar.
                _novoBar = new ObjetoBaresData() {
                    id = barEnviado["id"].AsInt,
                    id_bar = barEnviado["id_bar"].AsInt,
                    nome = barEnviado["nome_bar"],
                    endereco = barEnviado["endereco"],
                    descricao = barEnviado["descricao"],
                    adversario = barEnviado["adversario"],
                    isMandante = barEnviado["is_mandante"].AsBool,
                    dataInicio = barEnviado["data_hora_inicio"],
                    dataFim = barEnviado["data_hora_fim"],
                    codigo = barEnviado["cod_usuario"],
                    status = (AppData.DataTypes.StatusPromocao)barEnviado["status"].AsInt,
                    resultado = string.Empty,
                    requisitos = new AppData.DataTypes.RequisitoPromocao[barEnviado["requisito"].Count],
                    foto = null
                };

                for (int i = 0; i < barEnviado["requisito"].Count; i++) {
                    _novoBar.requisitos[i] = new AppData.DataTypes.RequisitoPromocao();
                    _novoBar.requisitos[i].idPromocao = barEnviado["requisito"][i]["idPromocao"].AsInt;
                    _novoBar.requisitos[i].idRequisito = barEnviado["requisito"][i]["idRequisito"].AsInt;
                    _novoBar.requisitos[i].descricao = barEnviado["requisito"][i]["descricao"];
                    _novoBar.requisitos[i].status = barEnviado["requisito"][i]["status"].AsInt;
                    _novoBar.requisitos[i].isCheckIn = barEnviado["requisito"][i]["isCheckIn"].AsBool;
                }
            }
            if (executaCheckIn) {
                WWWForm _formCheckIn = new WWWForm();
                _formCheckIn.AddField("Token", GameData.token);
                _formCheckIn.AddField("IdPromocao", idPromocao);
                Debug.Log("" + AppData.StaticData.webServicePath + "ModificaRequisitoCheckIn?Token=" + GameData.token + "&IdPromocao=" + idPromocao);
                _reqCheckIn.Initialize(AppData.StaticData.webServicePath + "ModificaRequisitoCheckIn", _formCheckIn, delegate (string resultCheckIn) {
                    // _json is reused for the check-in reply, replacing the promotion reply
                    // captured above.
                    _json = JSON.Parse(resultCheckIn);
                    Debug.Log(resultCheckIn);
                    if (_json["Sucesso"].AsBool) {
                        // Success sets requisitos[0], the first requirement, to status 1 locally.
                        // FazerCheckIn instead sets the isCheckIn requirement to 2.
                        _novoBar.requisitos[0].status = 1;
                        onFinish(_novoBar);
                    } else {
                        PopupController.instance.MostrarAviso("Não foi possivel fazer o check in");
                    }
                });
            } else {
                onFinish(_novoBar);
            }

        });

    }

    /// <summary>
    /// Marks the check-in requirement for a bar and promotion. onFinish runs only when Sucesso is
    /// true; otherwise a popup is shown and the caller is not called back.
    /// </summary>
    public void ModificaRequisitoCheckIn(int idBar, int idPromocao, Delegates.EmptyDelegate onFinish) { //Pegar Bares
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdBar", idBar);
        _form.AddField("IdPromocao", idPromocao);
        Debug.Log("" + AppData.StaticData.webServicePath + "ModificaRequisitoCheckIn?Token=" + GameData.token + "&IdBar=" + idBar + "&IdPromocao="+idPromocao);

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        JSONNode _json = null;
     
        _req.Initialize(AppData.StaticData.webServicePath + "ModificaRequisitoCheckIn", _form, delegate (string result) {
            _json = JSON.Parse(result);

            Debug.Log(result);
            if (_json["Sucesso"].AsBool) {
                onFinish();
            } else {
                PopupController.instance.MostrarAviso("Não foi possivel fazer o check in");
            }
        });
    }

    /// <summary>
    /// Performs a check-in for one requirement. On failure onFinish gets null. On success, the
    /// promotion with the reply's id is looked up in listaBares. If it is found, its first
    /// isCheckIn requirement is set to status 2 in place and that same object is passed on. If not,
    /// a new ObjetoBaresData is built from the reply and passed on without being added to the list.
    /// </summary>
    public void FazerCheckIn(int idRequisito, Delegates.ObjetoBaresDataDelegate onFinish) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        _form.AddField("IdRequisito", idRequisito);

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "FazerCheckIn", _form, delegate (string result) {
            JSONNode _json = JSON.Parse(result);
            if (!_json["Sucesso"].AsBool) {
                Debug.Log("Check in falhou: " + _json["Mensagem"]);
                onFinish(null);
                return;
            }
            //Busca a promocao
            foreach(ObjetoBaresData promocao in AppData.StaticData.listaBares) {
                if (promocao.id == _json["id"].AsInt) {
                    //Se for check in, marca a promocao com check in
                    foreach(AppData.DataTypes.RequisitoPromocao requisito in promocao.requisitos) {
                        if (requisito.isCheckIn) {
                            requisito.status = 2; //2 = Realizado
                            break;
                        }
                    }
                    onFinish(promocao);
                    return;
                }
            }
            //Caso nao encontre a promocao na lista carregada, cria uma nova
            ObjetoBaresData novaPromocao = new ObjetoBaresData() {
                id = _json["id"].AsInt,
                id_bar = _json["id_bar"].AsInt,
                nome = _json["nome_bar"],
                endereco = _json["endereco"],
                descricao = _json["descricao"],
                adversario = _json["adversario"],
                isMandante = _json["is_mandante"].AsBool,
                dataInicio = _json["data_hora_inicio"],
                dataFim = _json["data_hora_fim"],
                codigo = _json["cod_usuario"],
                status = (AppData.DataTypes.StatusPromocao)_json["status"].AsInt,
                requisitos = new AppData.DataTypes.RequisitoPromocao[_json["requisito"].AsArray.Count],
                foto = null
            };
            // The reply's own requisito array sizes and fills the new object, so statuses here
            // come from the server rather than being set to 2.
            for (int i = 0; i < _json["requisito"].AsArray.Count; i++) {
                novaPromocao.requisitos[i] = new AppData.DataTypes.RequisitoPromocao();
                novaPromocao.requisitos[i].idPromocao = _json["requisito"][i]["idPromocao"].AsInt;
                novaPromocao.requisitos[i].idRequisito = _json["requisito"][i]["idRequisito"].AsInt;
                novaPromocao.requisitos[i].descricao = _json["requisito"][i]["descricao"];
                novaPromocao.requisitos[i].status = _json["requisito"][i]["status"].AsInt;
                novaPromocao.requisitos[i].isCheckIn = _json["requisito"][i]["isCheckIn"].AsBool;
            }
            onFinish(novaPromocao);
        });
    }

    /// <summary>
    /// Refreshes the requirement statuses of an already loaded promotion in place. The reply's
    /// Lista is matched to promocao.requisitos by position only, so it must list the requirements
    /// in the same order and no more of them. onReturn, if set, runs even when the reply does not
    /// parse.
    /// </summary>
    public void AtualizaRequisitos(ObjetoBaresData promocao, Delegates.EmptyDelegate onReturn) { //Pegar Bares
        WWWForm _form = new WWWForm();
        _form.AddField("IdPromocao", promocao.id.ToString());
        _form.AddField("Token", GameData.token);

        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "AtualizaRequisitos?IdPromocao=" + promocao.id.ToString() + "&Token=" + GameData.token);

        _req.Initialize(AppData.StaticData.webServicePath + "AtualizaRequisitos", _form, delegate (string result)
        {
            Debug.Log("Resultado (promocao "+promocao.id+"):\n" + result.Replace("{", "\n{"));
            JSONNode _json = JSON.Parse(result);
            if (_json == null) {
                Debug.Log("Sem nenhum _json = " + result);
            } else {
                int index = 0;
                foreach (JSONNode requisito in _json["Lista"].AsArray) {
                    promocao.requisitos[index].status = requisito["status"].AsInt;
                    index ++;
                }
            }
            if (onReturn != null) {
                onReturn();
            }
        });

    }
    #endregion

    #region telaLigas
    /// <summary>
    /// -1 selects creation in the overload below.
    /// </summary>
    public void CriarLiga(string nomeLiga, Delegates.MensagemDelegate onCriarLiga) {
        CriarLiga(nomeLiga, -1, onCriarLiga);
    }
    /// <summary>
    /// Creates a league, or renames one when idLiga &gt; 0. A positive id switches the endpoint to
    /// RenomearLiga and adds IdLeague; 0 and negative ids both create. On success msg.valor carries
    /// the server's Id; on failure msg.mensagem carries its Mensagem.
    /// </summary>
    public void CriarLiga(string nomeliga, int idLiga, Delegates.MensagemDelegate onCriarLiga) {
        WWWForm _form = new WWWForm();
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        _form.AddField("Name", nomeliga);
        if (idLiga > 0) {
            _form.AddField("IdLeague", idLiga);
        }
        _form.AddField("Token", GameData.token);
        
        string functionName = "CriarLiga";
        if (idLiga > 0) functionName = "RenomearLiga";
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + functionName + "?IdTime="+ ConfiguracaoTime.instance.idTime+"&Name=" + nomeliga + "&IdLeague=" + idLiga+"&Token=" + GameData.token);
        _req.Initialize(AppData.StaticData.webServicePath + functionName , _form, delegate (string result) {
            Debug.Log("Criar liga: " + result);
            // A '!'-prefixed response is a failed request, told as a connection error.
            if (result[0] != '!') {
                JSONNode _json = JSON.Parse(result);
                Mensagens.MensagemServidor msg = new Mensagens.MensagemServidor();
                msg.sucesso = _json["Sucesso"].AsBool;
                if (!msg.sucesso) {
                    msg.mensagem = _json["Mensagem"].Value;
                    Debug.LogWarning("Erro ao criar liga: " + msg.mensagem);
                } else {
                    msg.valor = _json["Id"].AsInt;
                    Debug.Log("Liga criada: " + msg.valor);
                }
                onCriarLiga(msg);
            } else {
                onCriarLiga(new Mensagens.MensagemServidor() { sucesso = false, mensagem = "Erro de conexão, verifique sua internet ou tente mais tarde" });
            }
        });

    }

    /// <summary>
    /// Replaces ligasConvites with the reply, whose root is a JSON array of invites. The flag
    /// passed to onGetConvites is inverted: false after success, true after a '!'-prefixed failure.
    /// </summary>
    public void PegarConvitesLigas (Delegates.BoolDelegate onGetConvites) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "PegarConvitesLiga", _form, delegate (string result) {
            Debug.Log("pegar convites:\n" + result);
            if (result[0] != '!') {
                JSONNode _json = JSON.Parse(result);
                AppData.StaticData.ligasConvites = new List<LigasConvitesData>(_json.AsArray.Count);
                foreach (JSONNode convite in _json.AsArray) {
                    Debug.Log("\tconvite: " + convite["IdLeague"]);
                    LigasConvitesData liga = new LigasConvitesData() {
                        id = convite["IdLeague"].AsInt,
                        nome = convite["LeagueName"],
                        donoNome = convite["OwnerName"],
                        donoIdFacebook = convite["OwnerFacebook"]
                    };
                    AppData.StaticData.ligasConvites.Add(liga);
                }
                onGetConvites(false);
            } else {
                Debug.LogWarning("Erro ao baixar convites");
                onGetConvites(true);
            }
        });
    }

    /// <summary>
    /// Invites a user to a league, closing open popups before the result is handled. Success needs
    /// no leading '!' and a case-sensitive "true" anywhere in the reply. The user and league ids
    /// are then kept in PlayerPrefs as IdConvidado and IdLigaConvidado, overwriting any earlier
    /// pair, for pegarNoticiasPrincipais to send. On failure msg.mensagem is the server's Mensagem,
    /// or a fixed text when the reply does not parse.
    /// </summary>
    public void ConvidarUsuarioLigas (int idLiga, int idUsuario, Delegates.MensagemDelegate onConvidarUsuario) {
        WWWForm _form = new WWWForm();
        _form.AddField("IdLeague", idLiga);
        _form.AddField("IdUser", idUsuario);
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "ConvidarUsuarioLiga?IdLeague=" + idLiga + "&IdUser=" + idUsuario + "&Token=" + GameData.token + "&IdTime=" + ConfiguracaoTime.instance.idTime);
        _req.Initialize(AppData.StaticData.webServicePath + "ConvidarUsuarioLiga", _form, delegate (string result) {
            Debug.Log("convidar usuario:\n" + result);
            Mensagens.MensagemServidor msg = new Mensagens.MensagemServidor();
            PopupController.instance.FecharPopups();
            if (result[0] != '!' && result.Contains("true")) {
                msg.sucesso = true;
                Debug.Log("Usuario foi convidado com sucesso.");
                PlayerPrefs.SetString("IdConvidado", idUsuario.ToString());
                PlayerPrefs.SetString("IdLigaConvidado", idLiga.ToString());
                onConvidarUsuario(msg);
            } else {
                Debug.LogWarning("Erro ao convidar usuario");
                JSONNode _json = JSON.Parse(result);
                if (_json==null) {
                    msg.sucesso = false;
                    msg.mensagem = "Não foi possivel convidar o usuario. Tente novamente mais tarde.";
                } else {
                    msg.sucesso = false;
                    msg.mensagem = _json["Mensagem"];
                }
                onConvidarUsuario(msg);
            }
        });
    }

    /// <summary>
    /// Removes a user from a league. The result is true only for a reply without a leading '!' that
    /// contains "true".
    /// </summary>
    public void RemoverUsuarioLigas(int idLiga, int idUsuario, Delegates.BoolDelegate onRemoverUsuario) {
        WWWForm _form = new WWWForm();
        _form.AddField("IdLeague", idLiga);
        _form.AddField("IdUser", idUsuario);
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "RemoverUsuarioLiga", _form, delegate (string result) {
            Debug.Log("remover usuario:\n" + result);
            if (result[0] != '!' && result.Contains("true")) {
                onRemoverUsuario(true);
            } else {
                Debug.LogWarning("Erro ao remover usuario");
                onRemoverUsuario(false);
            }
        });
    }

    /// <summary>
    /// With aceitar false, the same form goes to RecusarConviteLiga instead. Both endpoints use the
    /// same "true"-substring result test.
    /// </summary>
    public void AceitarConviteLigas (int idLiga, bool aceitar, Delegates.BoolDelegate onAceitarConvites) {
        WWWForm _form = new WWWForm();
        _form.AddField("IdLeague", idLiga);
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        string funcao = "AceitarConviteLiga";
        if (!aceitar) funcao = "RecusarConviteLiga";
        _req.Initialize(AppData.StaticData.webServicePath + funcao, _form, delegate (string result) {
            Debug.Log("aceitar convite:\n" + result);
            if (result[0] != '!' && result.Contains("true")) {
                onAceitarConvites(true);
            } else {
                Debug.LogWarning("Erro ao aceitar convites");
                onAceitarConvites(false);
            }
        });
    }

    /// <summary>
    /// Rebuilds minhasLigas from the reply array, skipping repeated IdLeague values within it.
    /// AppData.StaticData.rankings is keyed by league id and only gains entries here. An existing
    /// league's LigaRanking is kept untouched, so its loaded ranking pages survive a refresh, and
    /// leagues missing from the reply stay.
    /// </summary>
    public void PegarLigas (Delegates.BoolDelegate onGetLigas) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "PegarLigas?IdTime="+ ConfiguracaoTime.instance.idTime+"&Token=" + GameData.token );
        _req.Initialize(AppData.StaticData.webServicePath + "PegarLigas", _form, delegate (string result) {
            Debug.Log("pegar minhas ligas:\n" + result);
            if (result[0] != '!') {
                JSONNode _json = JSON.Parse(result);
                AppData.StaticData.minhasLigas = new List<MinhasLigasData>(_json.AsArray.Count);
                foreach (JSONNode liga in _json.AsArray) {
                    Debug.Log("\tliga: " + liga["IdLeague"]);
                    bool jaTem = false;
                    foreach (MinhasLigasData ldat in AppData.StaticData.minhasLigas) {
                        if (ldat.id == liga["IdLeague"].AsInt) {
                            jaTem = true;
                            break;
                        }
                    }
                    if (!jaTem) {
                        MinhasLigasData ldat = new MinhasLigasData() {
                            id = liga["IdLeague"].AsInt,
                            nome = liga["LeagueName"],
                            donoNome = liga["OwnerName"],
                            donoIdFacebook = liga["OwnerFacebook"]
                        };
                        AppData.StaticData.minhasLigas.Add(ldat);
                    }
                    if (!AppData.StaticData.rankings.ContainsKey(liga["IdLeague"].AsInt)) {
                        // rankings starts empty, with capacity 2 only. PegarRanking indexes into
                        // it, so RankingType entries must be added before a ranking page for this
                        // league is requested.
                        AppData.DataTypes.LigaRanking ranking = new AppData.DataTypes.LigaRanking() {
                            id = liga["IdLeague"].AsInt,
                            nomeLiga = liga["LeagueName"],
                            idDono = liga["OwnerId"].AsInt,
                            nomeDono = liga["OwnerName"],
                            idFacebookDono = liga["OwnerFacebook"],
                            periodoAtual = 0,
                            rankings = new List<AppData.DataTypes.RankingType>(2)
                        };
                        AppData.StaticData.rankings.Add(ranking.id, ranking);
                    }
                }
                onGetLigas(true);
            } else {
                Debug.LogWarning("Erro ao baixar ligas");
                onGetLigas(false);
            }
        });
    }

    /// <summary>
    /// fecharLiga picks FecharLiga; otherwise SairLiga is used. Both get the same form and the same
    /// "true"-substring result test.
    /// </summary>
    public void FecharOuSairLiga (int idLiga, bool fecharLiga, Delegates.BoolDelegate onSairLiga) {
        WWWForm _form = new WWWForm();
        _form.AddField("IdLeague", idLiga);
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        string funcao = "SairLiga";
        if (fecharLiga) funcao = "FecharLiga";
        Debug.Log("" + AppData.StaticData.webServicePath + funcao + "?IdLeague=" + idLiga + "&Token=" + GameData.token + "&IdTime=" + ConfiguracaoTime.instance.idTime);
        _req.Initialize(AppData.StaticData.webServicePath + funcao, _form, delegate (string result) {
            Debug.Log("sair liga:\n" + result);
            if (result[0] != '!' && result.Contains("true")) {
                onSairLiga(true);
            } else {
                Debug.LogWarning("Erro ao sair da liga");
                onSairLiga(false);
            }
        });
    }

    /// <summary>
    /// Searches by name. PegarTodosUsuariosLigas lists all members through the same private method.
    /// </summary>
    public void BuscarUsuariosLigas (int idLeague, string textoBusca, Delegates.BoolDelegate onBuscarUsuarios) {
        BuscarOuPegarUsuariosLigas(idLeague, true, textoBusca, onBuscarUsuarios);
    }

    public void PegarTodosUsuariosLigas(int idLeague, Delegates.BoolDelegate onBuscarUsuarios) {
        BuscarOuPegarUsuariosLigas(idLeague, false, string.Empty, onBuscarUsuarios);
    }

    /// <summary>
    /// With buscar true, it adds Name and calls PesquisarUsuario; otherwise it calls
    /// PegarUsuariosLiga. onBuscarUsuarios gets true only for a non-'!' reply whose Sucesso is
    /// true.
    /// </summary>
    private void BuscarOuPegarUsuariosLigas(int idLeague, bool buscar, string textoBusca, Delegates.BoolDelegate onBuscarUsuarios) {
        WWWForm _form = new WWWForm();
        if (buscar) {
            _form.AddField("Name", textoBusca);
        }
        _form.AddField("IdLeague", idLeague);
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        string funcao = "PegarUsuariosLiga";
        if (buscar) funcao = "PesquisarUsuario";
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + funcao, _form, delegate (string result) {
            Debug.Log("pesquisar usuario (liga: " + idLeague + "):\n" + result);
            // The list is replaced before the reply is checked, so after any failure it is empty.
            AppData.StaticData.usuariosBuscaLiga = new List<LigasBuscaData>();
            if (result[0] != '!') {
                JSONNode _json = JSON.Parse(result);
                if (_json["Sucesso"].AsBool) {
                    foreach (JSONNode usuarioEnviado in _json["Usuarios"].AsArray) {
                        LigasBuscaData usuario = new LigasBuscaData();
                        usuario.id = usuarioEnviado["id"].AsInt;
                        usuario.nome = usuarioEnviado["name"];
                        usuario.idFacebook = usuarioEnviado["id_facebook"];
                        if (buscar) {
                            usuario.estado = usuarioEnviado["estado"].AsInt;
                        } else {
                            // For a member listing, estado is ativo + 1. So ativo 0 gives 1, the
                            // estado PegarRanking assigns to invited users, and ativo 1 gives 2. A
                            // search takes estado straight from the server.
                            usuario.estado = usuarioEnviado["ativo"].AsInt + 1;
                        }
                        usuario.tipoBusca = buscar;
                        AppData.StaticData.usuariosBuscaLiga.Add(usuario);
                    }
                    onBuscarUsuarios(true);
                } else {
                    onBuscarUsuarios(false);
                }
            } else {
                onBuscarUsuarios(false);
            }
        });
    }
    #endregion telaLigas
    /// <summary>
    /// Fetches the banner list for the current team; no Token is sent. On Sucesso it sizes
    /// ControladorBanners' maximo and bannerSprite array to the number of entries. It then starts
    /// salvarPropagandas on this component to download the images.
    /// </summary>
    public void BuscarPropagandas() {
        WWWForm _form = new WWWForm();
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath + "pegarPropagandas", _form, delegate (string result) {
            JSONNode _json = JSON.Parse(result);
            Debug.Log("Result = " + result);
            if (_json["Sucesso"].AsBool) {
                ControladorBanners.instance.maximo = _json["Propagandas"].Count;
                ControladorBanners.instance.bannerSprite = new Banner[_json["Propagandas"].Count];
                StartCoroutine(salvarPropagandas(_json["Propagandas"].AsArray));
            } else {
                Debug.Log("Não existe propagandas");
            }
        });
    }

    private IEnumerator salvarPropagandas(JSONArray json) {
        Debug.Log("webservicepath = " + AppData.StaticData.webServicePath);

        for (int i = 0; i < json.Count; i++) {
            WWW _www = null;
            string urlImg = "http://server.example/public/img/";
            Debug.Log("urlImg 0 = " + urlImg);
            urlImg += json[i]["img"];
            Debug.Log("urlImg 1 = " + urlImg);
            _www = new WWW(urlImg);
            yield return _www;
            if (!string.IsNullOrEmpty(_www.error)) {
                Debug.LogWarning("Erro ao baixar textura:\n" + _www.error + "\nCaminho: \"" + _www.url + "\"");
            } else {
                Debug.Log("www: " + _www.texture + "\nerro: " + _www.error);
                if (_www.texture == null) {
                    Debug.LogWarning("Textura baixada veio vazia:\n" + _www.error + "\nCaminho: " + _www.url);
                } else {
                    ControladorBanners.instance.carregaBanner(i, json[i]["id"], _www.texture, json[i]["url"], urlImg, json[i]["img"]);
                }
            }
        }
    }

    /// <summary>
    /// When Sucesso is true, replaces videoUrls with one Video per entry, using "id" as id and
    /// "nome" as url. onReturn gets videoMaximo &gt; 0. A failed reply does not reset videoMaximo,
    /// so the result then reflects the last successful load.
    /// </summary>
    public void BuscarVideos(Delegates.BoolDelegate onReturn) {
        WWWForm _form = new WWWForm();
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath+"pegarVideos", _form, delegate(string result) {
            JSONNode _json = JSON.Parse(result);
            Debug.Log("-=-=-=-=>>> Result = "+result);
            if (_json["Sucesso"].AsBool) {
                AppData.StaticData.videoMaximo = _json["Videos"].Count;
                AppData.StaticData.videoUrls = new Video[_json["Videos"].Count];
                JSONArray arr = _json["Videos"].AsArray;
                for (int i = 0; i < arr.Count; i++) {
                    AppData.StaticData.videoUrls[i] = new Video();
                    AppData.StaticData.videoUrls[i].id = arr[i]["id"].AsInt;
                    AppData.StaticData.videoUrls[i].url = arr[i]["nome"];
                }
            } else {
                Debug.Log("-=-=-=-=>>> Não existe propagandas");
            }
            onReturn(AppData.StaticData.videoMaximo > 0);
        });
    }

    /// <summary>
    /// Reports the video stored under AppData.PlayerPrefsKeys.IdVideo as seen by idUsuario.
    /// PlayerPrefs.GetInt yields 0 when that key is missing. The reply is parsed but only logged.
    /// </summary>
    public void SalvarIdVisto() {
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        WWWForm Form = new WWWForm();
        Form.AddField("IdUser", AppData.StaticData.idUsuario);
        Form.AddField("IdVideo", PlayerPrefs.GetInt(AppData.PlayerPrefsKeys.IdVideo));
        req.Initialize(AppData.StaticData.webServicePath + "salvaIdVideoVisto", Form, delegate(string result) {
            JSONNode res = JSON.Parse(result);
            Debug.Log("-=-=-=-=>>> Result = "+result);
        });
    }

    /// <summary>
    /// Loads feed posts and appends one ObjetoSocialData per reply entry to listaSocial. Ids count
    /// from 0 within each call, and the list is not cleared, so ids repeat across calls. Each
    /// post's picture is requested from TextureCache; each arrival sets that post's sprite and
    /// reloads listaSocial's scroller. onFinish runs right after the loop, without waiting for
    /// pictures.
    /// </summary>
    public void BuscarFeedFacebook(ListaSocialController listaSocial, Delegates.EmptyDelegate onFinish) {
        int id = 0;
        WWWForm Form = new WWWForm();
        Form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "pegarFeedFacebook", Form, delegate (string result) {
            Debug.Log("recebeu feed: " + result);
            JSONNode _json = JSON.Parse(result);

            foreach (JSONNode _feedFace in _json.AsArray) {
                ObjetoSocialData _novaNoticiaSocial = new ObjetoSocialData();

                string[] partesUrl;
                    partesUrl = _feedFace["full_picture"].ToString().Split('/');
                    string nome = partesUrl[6].Split('?')[0];

                    // ToString keeps the JSON quotes, so splitting on '"' puts the bare URL at
                    // index 1, which is what TextureCache gets.
                    partesUrl = _feedFace["full_picture"].ToString().Split('"');

                    // Splitting at '+' drops the offset. The first piece still starts with the
                    // opening quote; Remove(0, 1) strips it after the 'T' separator becomes a
                    // space, leaving YYYY-MM-DD hh:mm:ss for DateTime.Parse.
                    string[] partesData = _feedFace["created_time"].ToString().Split('+');
                    partesData[0] = partesData[0].Replace('T', ' ').Remove(0, 1);

                    DateTime dataPublicacao = DateTime.Parse(partesData[0]);
                    // A fixed three-hour shift is applied to the parsed time. For example, 02:30
                    // becomes 23:30 of the previous day.
                    dataPublicacao = dataPublicacao.AddHours(-3);

                    // Builds the day plus the pt-BR month name. The year is appended only when it
                    // differs from the current year.
                    string data = dataPublicacao.ToString("dd") + " de " + dataPublicacao.ToString("MMMM", System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
                    if (dataPublicacao.ToString("yyyy").CompareTo(DateTime.Now.ToString("yyyy")) != 0) {
                        data = data + " de " + dataPublicacao.ToString("yyyy");
                    }
                    // hh:mm tt gives a 12-hour clock with the current culture's AM/PM designator,
                    // so "hora" depends on the device locale.
                    string hora = dataPublicacao.ToString("hh:mm tt");
                 
                    _novaNoticiaSocial.data = data +" - "+ hora;
                _novaNoticiaSocial.mensagem = _feedFace["message"];
                _novaNoticiaSocial.id = id;

                AppData.StaticData.listaSocial.Add(_novaNoticiaSocial);

                TextureCache.GetTexture(partesUrl[1], AppData.StaticData.fotoSocialLocalPath, delegate (Texture2D texture) {
                    _novaNoticiaSocial.image = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * .5f);
                    listaSocial.targetScroller.ReloadData(0f);
                });

                id++;
            }
            
            onFinish();
        });

    }
    /// <summary>
    /// Requests friends through pegarAmigosFacebook with the stored Facebook id, user token and
    /// team id. onFinish runs once the reply array has been looped over.
    /// </summary>
    public void BuscarAmigosFacebook(ListaRankingController listaRankingFacebook, Delegates.EmptyDelegate onFinish) { 
        WWWForm Form = new WWWForm();
        Form.AddField("IdFacebook", AppData.StaticData.idFacebook);
        Form.AddField("TokenUser", ControladorFacebook.token);
        Form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("idFacebook = " + AppData.StaticData.idFacebook);
        Debug.Log("TokenUser  = " + ControladorFacebook.token);
        req.Initialize(AppData.StaticData.webServicePath + "pegarAmigosFacebook", Form, delegate (string result) {
            Debug.Log(result);
            JSONNode _json = JSON.Parse(result);
                        Debug.Log(_json);
                        int i = 0;
                        foreach (JSONNode amigo in _json.AsArray) {
                            ObjetoRankingData _novarankingfacebook = new ObjetoRankingData();

                            _novarankingfacebook.id = amigo["id"].AsInt;
                            _novarankingfacebook.idFacebook = amigo["id_facebook"];
                            _novarankingfacebook.nome = amigo["name"];
                            _novarankingfacebook.posicao = i;
                            i++;
                        }
                        onFinish();
        });
    }

    /// <summary>
    /// Sends the Facebook user id and token with the team id. The reply is only logged.
    /// </summary>
    public void EnviarDadosFacebookUsuario(string UserId, string TokenString) {
        WWWForm Form = new WWWForm();
        Form.AddField("IdFacebook", UserId);
        Form.AddField("TokenUser", TokenString);
        Form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("url = " + AppData.StaticData.webServicePath + "dadosUserFacebook" + "?IdFacebook=" + UserId + "&TokenUser=" + TokenString +"&IdTime="+ ConfiguracaoTime.instance.idTime);
        req.Initialize(AppData.StaticData.webServicePath + "dadosUserFacebook", Form, delegate (string result) {
            Debug.Log("Resultado do dadosUserFacebook");
            Debug.Log(result);
        });
    }

    /// <summary>
    /// Saves the device location. precisao is formatted with float.ToString(), which follows the
    /// current culture, so the decimal separator depends on the device locale. onFinish gets the
    /// whole parsed reply only when Sucesso is true; otherwise nothing is called.
    /// </summary>
    public void EnviarDadosLocalizacaoUsuario (string longitude, string latitude, float precisao, Delegates.JSONNodeDelegate onFinish) {
        WWWForm Form = new WWWForm();
        Form.AddField("Token", GameData.token);
        Form.AddField("Longitude", longitude);
        Form.AddField("Latitude", latitude);
        Form.AddField("Precisao", precisao.ToString());
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("url = " + AppData.StaticData.webServicePath + "salvaLatitudeLongitudeIdUser?Longitude=" + longitude + "&Latitude=" + latitude + "&Precisao=" + precisao + "&Token=" + GameData.token);
        req.Initialize(AppData.StaticData.webServicePath + "salvaLatitudeLongitudeIdUser", Form, delegate (string result) {
            JSONNode _json = JSON.Parse(result);
            if (_json["Sucesso"].AsBool) {
                onFinish(_json);
            }
        });
    }

    /// <summary>
    /// Changes the password and name using the token passed in rather than GameData.token. An
    /// unparsable reply reports false with a fixed message; otherwise onMudar gets Sucesso and
    /// Mensagem.
    /// </summary>
    public void MudarSenhaNome(string token, string senha, string nome, string email, Delegates.BoolStringDelegate onMudar) {
        WWWForm Form = new WWWForm();
        Form.AddField("Senha", senha);
        Form.AddField("Nome", nome);
        Form.AddField("Email", email);
        Form.AddField("Token", token);
        Debug.Log("Enviando Mudar senha");
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "mudarSenhaNome", Form, delegate (string result) {
            Debug.Log("----> MudarSenhaNome:\n" + result);
            JSONNode _json = JSON.Parse(result);
            if (_json == null) {
                onMudar(false,"Ocorreu um erro ao mudar a senha/nome. Tente novamente mais tarde.");
            } else {
                if (onMudar != null) {
                    onMudar(_json["Sucesso"].AsBool, _json["Mensagem"]);
                } else {
                    onMudar(false, "Ocorreu um erro. Tente novamente mais tarde.");
                }
            }
        });
    }

    /// <summary>
    /// Requests a recovery code for the email. onReturn gets Sucesso and the reply's Codigo field.
    /// </summary>
    public void PedirCodigo(string email, Delegates.BoolStringDelegate onReturn) {
        WWWForm Form = new WWWForm();
        Form.AddField("Email", email);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "pedirCodigo?Email=" + email);
        Debug.Log("Pedindo codigo pro email recuperar a senha");
        req.Initialize(AppData.StaticData.webServicePath + "pedirCodigo", Form, delegate (string retorno) {
            Debug.Log(retorno);
            JSONNode _json = JSON.Parse(retorno);
            onReturn(_json["Sucesso"].AsBool, _json["Codigo"]);
        });
    }

    /// <summary>
    /// Sends the email and the typed code to verificarCodigo. onReturn gets Sucesso and Mensagem.
    /// </summary>
    public void VerificarCodigo(string email, string codigo, Delegates.BoolStringDelegate onReturn) {
        WWWForm Form = new WWWForm();
        Form.AddField("Email", email);
        Form.AddField("Codigo", codigo);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("Verificando se o codigo enviado é igual ao codigo que esta no servidor");
        req.Initialize(AppData.StaticData.webServicePath + "verificarCodigo", Form, delegate (string retorno) {
            Debug.Log(retorno);
            JSONNode _json = JSON.Parse(retorno);
            onReturn(_json["Sucesso"].AsBool, _json["Mensagem"]);
        });
    }

    /// <summary>
    /// Sets a new password for the email; the log line masks it as ***. onReturn gets Sucesso and
    /// Mensagem.
    /// </summary>
    public void TrocarSenha(string email, string senha, Delegates.BoolStringDelegate onReturn) {
        WWWForm Form = new WWWForm();
        Form.AddField("Email", email);
        Form.AddField("Senha", senha);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "trocarSenha?Email=" + email + "&Senha=***");
        Debug.Log("Pedindo codigo pro email recuperar a senha");
        req.Initialize(AppData.StaticData.webServicePath + "trocarSenha", Form, delegate (string retorno) {
            Debug.Log(retorno);
            JSONNode _json = JSON.Parse(retorno);
            onReturn(_json["Sucesso"].AsBool, _json["Mensagem"]);
        });
    }

    /// <summary>
    /// Fire-and-forget log entry with a type and two free data fields. The reply is only logged.
    /// </summary>
    public void EnviarLogUser(string token, string tipo, string dado1, string dado2) {
        WWWForm Form = new WWWForm();
        Form.AddField("Token", token);
        Form.AddField("Tipo", tipo);
        Form.AddField("Dado1", dado1);
        Form.AddField("Dado2", dado2);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("Enviando Log");
        req.Initialize(AppData.StaticData.webServicePath + "criaLog", Form, delegate (string retorno) {
            Debug.Log("Delegate vazio criaLog (Na teoria enviou, ver no banco de dados)");
            Debug.Log("Tipo " + tipo + " - Dado1 " + dado1 + " - Dado2 " + dado2 + " - retorno " + retorno);
        });
    }

    /// <summary>
    /// Appends each message to listaMensagens, with each field prefixed by a fixed label such as
    /// "Assunto: ". The list is not cleared here.
    /// </summary>
    public void BuscarMensagens(Delegates.EmptyDelegate onFinish) {
        WWWForm Form = new WWWForm();
        Form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        Form.AddField("Token", GameData.token);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "pegarMensagens", Form, delegate (string result) {
            Debug.Log("recebeu mensagens: " + result);
            JSONNode _json = JSON.Parse(result);
            foreach (JSONNode _mensagem in _json.AsArray) {
                Debug.Log(_mensagem["mensagem"]);

                ObjetoMensagensData _novaMensagem = new ObjetoMensagensData();

                _novaMensagem.data = "Data: " + _mensagem["data"];
                _novaMensagem.assunto = "Assunto: " + _mensagem["assunto"];
                _novaMensagem.remetente = "Remetente: " + _mensagem["remetente"];
                _novaMensagem.mensagem = "Mensagem: " + _mensagem["mensagem"];

                AppData.StaticData.listaMensagens.Add(_novaMensagem);

            }
            onFinish();
        });
    }

    /// <summary>
    /// onFinish always gets back the caller's own mensagem, whatever the server replied, so it
    /// cannot tell success from failure.
    /// </summary>
    public void ModificaTodosOsPushs(string ativar, string mensagem, Delegates.StringDelegate onFinish) {
        WWWForm Form = new WWWForm();
        Form.AddField("Ativar", ativar);
        Form.AddField("Token", GameData.token);
        Form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        Debug.Log(AppData.StaticData.webServicePath + "modificaTodosOsPushs?Token=" + GameData.token + "&Ativar=" + ativar);
        req.Initialize(AppData.StaticData.webServicePath + "modificaTodosOsPushs", Form, delegate (string result) {
            Debug.Log("recebeu modificação de aviso: " + result);
            onFinish(mensagem);
        });
    }

    /// <summary>
    /// Posts aviso to modificaAvisos. onFinish runs whatever the reply is.
    /// </summary>
    public void ModificaAvisos(string aviso, Delegates.EmptyDelegate onFinish) {
        WWWForm Form = new WWWForm();
        Form.AddField("Aviso", aviso);
        Form.AddField("Token", GameData.token);
        Form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "modificaAvisos", Form, delegate (string result) {
            Debug.Log("recebeu modificação de aviso: " + result);
            onFinish();
        });
    }

    /// <summary>
    /// Same request as ModificaAvisos. Only the callback differs: it echoes the caller's mensagem.
    /// </summary>
    public void ModificaPush(string aviso, string mensagem, Delegates.StringDelegate onFinish) {
        WWWForm Form = new WWWForm();
        Form.AddField("Aviso", aviso);
        Form.AddField("Token", GameData.token);
        Form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "modificaAvisos", Form, delegate (string result) {
            Debug.Log("recebeu modificação de aviso: " + result);
            onFinish(mensagem);
        });
    }

    /// <summary>
    /// Same fields as ModificaPush, sent to modificaAvisosTrue instead.
    /// </summary>
    public void ModificaPushTrue(string aviso, string mensagem, Delegates.StringDelegate onFinish) {
        WWWForm Form = new WWWForm();
        Form.AddField("Aviso", aviso);
        Form.AddField("Token", GameData.token);
        Form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "modificaAvisosTrue", Form, delegate (string result) {
            Debug.Log("recebeu modificação de aviso: " + result);
            onFinish(mensagem);
        });
    }

    #region telaLogin-start
    /// <summary>
    /// Startup check that sends VersaoApp to TestePing. A transport failure gives fixed texts.
    /// Otherwise onTest gets the server's Sucesso, Mensagem, ButtonText and Url, so the server's
    /// reply supplies all four values shown.
    /// </summary>
    public void TestConnection(Delegates.BoolThreeStringDelegate onTest) {
        Debug.Log("-----");
        WWWForm Form = new WWWForm();
        Form.AddField("VersaoApp", Application.version);
        Debug.Log("-----");
        WebserviceRequest req = this.gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "TestePing", Form, delegate (string result) {
            Debug.Log(result);
            if (string.IsNullOrEmpty(result) || result[0] == '!') {
                Debug.LogWarning("Teste de conexao erro:\n" + result);
                onTest(false,"Tente abrir o aplicativo novamente mais tarde", "TENTAR NOVAMENTE", string.Empty);
            } else {
                JSONNode _json = JSON.Parse(result);
                onTest(_json["Sucesso"].AsBool, _json["Mensagem"], _json["ButtonText"], _json["Url"]);
            }
        });
    }

    /// <summary>
    /// Logs in with email and password. When AceitouTermos is false, idUsuario and termosDeUso are
    /// stored and onLogin gets an empty token; AtualizaEULA later posts that idUsuario and returns
    /// the Token. ControladorLogin.idTime is set in both branches, and IdVideo is passed along
    /// either way.
    /// </summary>
    public void TryLogin(string email, string password, Delegates.TwoStringDelegate onLogin, Delegates.StringDelegate onError) {
        WWWForm Form = new WWWForm();
        Form.AddField("Email", email);
        Form.AddField("Senha", password);
        Form.AddField("VersaoApp", Application.version);
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        Debug.Log("" + AppData.StaticData.webServicePath + "Login?Email=" + email + "&Senha=***" + "&VersaoApp=" + Application.version);
    
        req.Initialize(AppData.StaticData.webServicePath + "Login", Form, delegate (string result) {
            Debug.Log("---> Login: /n" + result);
            JSONNode _json = JSON.Parse(result);
            if (_json["Sucesso"].AsBool) {
                if (!_json["AceitouTermos"].AsBool) {
                    AppData.StaticData.idUsuario = _json["IdUser"].AsInt;
                    AppData.StaticData.termosDeUso = _json["Termos"];
                    ControladorLogin.idTime = _json["IdTime"].AsInt;
                    onLogin(string.Empty, _json["IdVideo"]);
                } else {
                    ControladorLogin.idTime = _json["IdTime"].AsInt;
                    onLogin(_json["Token"], _json["IdVideo"]);
                }
            } else {
                onError(_json["Mensagem"]);
            }
        });
    }

    /// <summary>
    /// Depends on AppData.StaticData.idUsuario having been set by TryLogin. Posts it to
    /// aceitouTermosDeUso and hands the reply's Token to onLogin.
    /// </summary>
    public void AtualizaEULA(Delegates.StringDelegate onLogin) {
        WWWForm Form = new WWWForm();
        Form.AddField("Id", AppData.StaticData.idUsuario);
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "aceitouTermosDeUso", Form, delegate (string result) {
        Debug.Log(result);
        JSONNode _json = JSON.Parse(result);
            onLogin(_json["Token"]);
        });
    }

    /// <summary>
    /// Uses the form-less Initialize overload. The raw reply text becomes termosDeUso without any
    /// '!' check.
    /// </summary>
    public void PegarEULA(Delegates.EmptyDelegate onEula) {
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "pegarTermoDeUsoAtual", delegate (string result) {
            Debug.Log("EULA baixado:\n"+result);
            AppData.StaticData.termosDeUso = result;
            onEula();
        });
    }

    /// <summary>
    /// The raw reply text is handed over as the rules. A '!'-prefixed reply reports false with an
    /// empty string.
    /// </summary>
    public void AtualizarRegras(Delegates.BoolStringDelegate onRegras) {
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "pegarRegrasAtuais", delegate (string result) {
            Debug.Log("Regras baixadas:\n" + result);
            if (result[0] != '!') {
                onRegras(true, result);
            } else {
                onRegras(false, string.Empty);
            }
        });
    }
    /// <summary>
    /// Logs in with the Facebook id and token. On success it stores IdTime in ControladorLogin and
    /// passes Nome, Token and IdVideo. The IdTime=0 in the logged URL is not part of the form.
    /// </summary>
    public void LoginComFacebook(string idFacebook, string tokenFacebook, Delegates.ThreeStringDelegate onLogin, Delegates.StringDelegate onError) {
        Debug.Log(" -=-=-=-=-= >>>>> url = "+ AppData.StaticData.webServicePath);
        Debug.Log("Login com facebook:\nid: " + idFacebook + "\nToken: " + tokenFacebook );
        WWWForm form = new WWWForm();
        form.AddField("IdFacebook", idFacebook);
        form.AddField("TokenFacebook", tokenFacebook);
        Debug.Log("" + AppData.StaticData.webServicePath + "LoginFacebook?IdFacebook=" + idFacebook + "&TokenFacebook=" + tokenFacebook + "&IdTime=0" );
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "LoginFacebook", form, delegate (string result) {
            Debug.Log("LOGIN POR FACE:\n" + result);
            JSONNode _json = JSON.Parse(result);
            if (result[0] != '!' && _json["Sucesso"].AsBool) {
                ControladorLogin.idTime = _json["IdTime"].AsInt;

                onLogin(_json["Nome"], _json["Token"], _json["IdVideo"]);
            } else {
                onError(_json["Mensagem"]);
            }
        });
    }

    /// <summary>
    /// Creates an account from Facebook data at CriarContaFacebook, adding V2=1 and VersaoApp.
    /// Unlike TryLoginFacebook, it forwards the server's Mensagem on failure. The team id appears
    /// only in the log, not in the form.
    /// </summary>
    public void CadastrarComFacebook(string email, string idFacebook, string nome, string tokenFacebook, Delegates.StringDelegate onLogin, Delegates.StringDelegate onError) {
        Debug.Log("Cadastrando com facebook: ---- " + "\nemail: "+ email + "\nid: " + idFacebook + "\nnome: "+nome+"\nToken: "+ tokenFacebook + "\nIdTime: "+ ConfiguracaoTime.instance.idTime);
        WWWForm form = new WWWForm();
        form.AddField("Email", !string.IsNullOrEmpty(email) ? email : string.Empty);
        form.AddField("IdFacebook", idFacebook);
        form.AddField("Nome", nome);
        form.AddField("V2", 1);
        form.AddField("TokenFacebook", tokenFacebook);
        form.AddField("VersaoApp", Application.version);
        Debug.Log("" + AppData.StaticData.webServicePath + "CriarContaFacebook?Email=" + email + "&IdFacebook=" + idFacebook + "&Nome=" + nome + "&V2=" + 1 + "&TokenFacebook=" + tokenFacebook + "&VersaoApp=" + Application.version + "&IdTime=0");
        WebserviceRequest req = gameObject.AddComponent<WebserviceRequest>();
        req.Initialize(AppData.StaticData.webServicePath + "CriarContaFacebook", form, delegate (string result) {
            Debug.Log("LOGIN POR FACE cadastrar com facebook :\n" + result);
            JSONNode _json = JSON.Parse(result);
            if (result[0] != '!' && _json["Sucesso"].AsBool) {
                onLogin(_json["Token"]);
            } else {
                onError(_json["Mensagem"]);
            }
        });
    }
    #endregion telaLogin-end

    #region telaPrincipal-start
    /// <summary>
    /// Loads the home-screen notices and keeps per-team snapshots in PlayerPrefs. Every snapshot
    /// key carries the current team id as a suffix, so each team has its own PosicaoAntes/Depois,
    /// PontosAntes/Depois, PosicoesLiga and MesAtual. On a '!' reply or a false Sucesso, only a log
    /// line is written and onFinish is not called.
    /// </summary>
    public void pegarNoticiasPrincipais(Delegates.EmptyDelegate onFinish) {
        WWWForm _form = new WWWForm();
        _form.AddField("Token", GameData.token);
        _form.AddField("IdTime", ConfiguracaoTime.instance.idTime);
        // A pending invite left by ConvidarUsuarioLigas is sent on every call until a notice
        // titled "Convite aceito" clears it below.
        if (PlayerPrefs.HasKey("IdConvidado")) {
            _form.AddField("IdConvidado",PlayerPrefs.GetString("IdConvidado"));
            _form.AddField("IdLigaConvidado", PlayerPrefs.GetString("IdLigaConvidado"));
        }
        // The presence of PosicaoAntes gates both the previous-position and previous-points
        // fields, and the field names themselves carry the team id suffix.
        if (PlayerPrefs.HasKey("PosicaoAntes" + ConfiguracaoTime.instance.idTime)) {
            _form.AddField("PontosAntes" + ConfiguracaoTime.instance.idTime, PlayerPrefs.GetString("PontosAntes" + ConfiguracaoTime.instance.idTime));
            _form.AddField("PosicaoAntes" + ConfiguracaoTime.instance.idTime, PlayerPrefs.GetString("PosicaoAntes" + ConfiguracaoTime.instance.idTime));
        }
        // bool.ToString sends "True" or "False" for whether the user has enabled location
        // services.
        _form.AddField("GPSAtivado", UnityEngine.Input.location.isEnabledByUser.ToString());
        if (PlayerPrefs.HasKey("PosicoesLigaAnterior" + ConfiguracaoTime.instance.idTime)) {
            _form.AddField("PosicoesLiga", PlayerPrefs.GetString("PosicoesLigaAnterior" + ConfiguracaoTime.instance.idTime));
        }
        if (PlayerPrefs.HasKey("MesAtual" + ConfiguracaoTime.instance.idTime)) {
            _form.AddField("MesAtual", PlayerPrefs.GetInt("MesAtual" + ConfiguracaoTime.instance.idTime));
        }
        Debug.Log(AppData.StaticData.webServicePath + "pegarNoticiasPrincipais?Token=" + GameData.token);
        WebserviceRequest _req = gameObject.AddComponent<WebserviceRequest>();
        _req.Initialize(AppData.StaticData.webServicePath+ "pegarNoticiasPrincipais", _form, delegate (string result) {
            Debug.Log("result pegarNoticiasPrincipais:\n"+result);
            JSONNode _json = JSON.Parse(result);
            if (result[0] != '!' && _json["Sucesso"].AsBool) {

                foreach (JSONNode noticia in _json["Noticias"].AsArray) {
                    ObjetoNoticiasData _noticia = new ObjetoNoticiasData();
                    _noticia.id = noticia["id"].AsInt;
                    _noticia.titulo = noticia["titulo"];
                    _noticia.descricao = noticia["descricao"];
                    _noticia.tela = noticia["tela"];
                    _noticia.url = noticia["url"];
                    _noticia.tipo = noticia["tipo"].AsInt;
                    // Only a notice whose imagem reads true as a bool gets an image; the others
                    // get urlImage "nada". For tela other than "noticia", the value is appended to
                    // the server's image path; for "noticia" it is used as given.
                    if (noticia["imagem"].AsBool) {
                        if (_noticia.tela != "noticia") {
                            _noticia.urlImage="http://server.example/public/img/" + noticia["imagem"];
                        } else {
                            _noticia.urlImage = noticia["imagem"];
                        }

                        MidiaController.instance.PegarTextura(_noticia.urlImage, delegate (UnityEngine.Texture tex2D) {
                            _noticia.image = Sprite.Create(
                            (Texture2D)tex2D,
                            new Rect(0f, 0f, tex2D.width, tex2D.height),
                            Vector2.one * .5f
                            );
                        });
                    } else {
                        _noticia.urlImage = "nada";
                    }
                    // tipo 6 replaces the single top banner instead of joining listaNoticias.
                    // listaNoticias is appended to and not cleared here.
                    if (_noticia.tipo == 6) {
                        AppData.StaticData.bannerSuperior = _noticia;
                    } else {
                        AppData.StaticData.listaNoticias.Add(_noticia);
                    }
                    if (_noticia.titulo == "Convite aceito") {
                        PlayerPrefs.DeleteKey("IdConvidado");
                        PlayerPrefs.DeleteKey("IdLigaConvidado");
                    }
                }

                if (_json["MesAtual"] != string.Empty) {
                    PlayerPrefs.SetInt("MesAtual" + ConfiguracaoTime.instance.idTime, _json["MesAtual"].AsInt);
                }

                // Snapshots rotate once per new previous match. When partidaAnterior's id differs
                // from the stored IdPartidaAnterior, the id is saved and each Depois value moves
                // to Antes before the reply's value becomes Depois. Example: PosicaoDepois "5" and
                // reply Posicao "3" give PosicaoAntes "5" and PosicaoDepois "3". A later call for
                // the same match changes nothing, and the next request sends PosicaoAntes 5.
                if (AppData.StaticData.partidaAnterior != null && PlayerPrefs.GetInt("IdPartidaAnterior" + ConfiguracaoTime.instance.idTime) != AppData.StaticData.partidaAnterior.id) {
                    PlayerPrefs.SetInt("IdPartidaAnterior" + ConfiguracaoTime.instance.idTime, AppData.StaticData.partidaAnterior.id);

                    if (_json["Posicao"] != string.Empty) {
                        PlayerPrefs.SetString("PosicaoAntes" + ConfiguracaoTime.instance.idTime, PlayerPrefs.GetString("PosicaoDepois" + ConfiguracaoTime.instance.idTime));
                        PlayerPrefs.SetString("PosicaoDepois" + ConfiguracaoTime.instance.idTime, _json["Posicao"]);
                    }
                    if (_json["Pontos"] != string.Empty) {
                        PlayerPrefs.SetString("PontosAntes" + ConfiguracaoTime.instance.idTime, PlayerPrefs.GetString("PontosDepois" + ConfiguracaoTime.instance.idTime));
                        PlayerPrefs.SetString("PontosDepois" + ConfiguracaoTime.instance.idTime, _json["Pontos"]);
                    }
                    if (_json["PosicoesLigas"] != string.Empty) {
                        PlayerPrefs.SetString("PosicoesLigaAnterior" + ConfiguracaoTime.instance.idTime, PlayerPrefs.GetString("PosicoesLigaDepois" + ConfiguracaoTime.instance.idTime));
                        PlayerPrefs.SetString("PosicoesLigaDepois" + ConfiguracaoTime.instance.idTime, _json["PosicoesLigas"]);
                    }
                }

                onFinish();
            } else {
                Debug.Log("Erro ao pegarNoticiasPrincipais<--------");
            }
        });
    }
    #endregion telaPrincipal-end
}
