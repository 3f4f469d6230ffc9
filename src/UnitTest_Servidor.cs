/*
 * Runs a chain of thirteen checks against the server's TestePing action, one POST at a time.
 * TestarWebserviceTestes adds the component to a new GameObject, Unity calls Start, and Initialize
 * resets _myStep to 0 and sends the first request. Each reply is parsed, checked for four required
 * fields and then compared with the outcome expected for that step. Only then does the callback
 * advance _myStep and send the next request, so steps never overlap. Results are reported only
 * through the Unity log.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Classe que faz validação do webservice contra alterações
/// </summary>
public class UnitTest_Servidor : MonoBehaviour {

	/// <summary>
	/// Current scenario, 0 to 12. It picks the parameters sent and the expectation checked, and is
	/// reset to 0 by Initialize and by a failed request.
	/// </summary>
	private int _myStep;

	/// <summary>
	/// Each call creates a separate GameObject and so starts an independent chain of requests.
	/// </summary>
	public static void TestarWebserviceTestes() {
		GameObject go = new GameObject("_Testes webservice");
		go.AddComponent<UnitTest_Servidor>();
	}

	private void Start() {
		Initialize();
	}

	public void Initialize() {
		Debug.Log("Iniciando testes de conexao com webservice\n" + Application.version);
		_myStep = 0;
		_TestarPing();
	}

	private void _TestarPing() {
		// Capacity 2 covers the most parameters any step adds; step 0 adds none, so its request
		// carries no fields.
		Dictionary<string, object> _parametros = new Dictionary<string, object>(2);
		switch(_myStep) {
			case 1:
				_parametros.Add("VersaoApp", Application.version);
				break;
			case 2:
				_parametros.Add("IdTime", 1);
				break;
			case 3:
				_parametros.Add("VersaoApp", "2.3.2");
				_parametros.Add("IdTime", 1);
				break;
			case 4:
				_parametros.Add("VersaoApp", "2.3");
				_parametros.Add("IdTime", 1);
				break;
			case 5:
				_parametros.Add("VersaoApp", "2.2.1");
				_parametros.Add("IdTime", 1);
				break;
			case 6:
				_parametros.Add("VersaoApp", "2.2");
				_parametros.Add("IdTime", 1);
				break;
			case 7:
				_parametros.Add("VersaoApp", "2.1");
				_parametros.Add("IdTime", 1);
				break;
			case 8:
				_parametros.Add("VersaoApp", "2.0.86");
				_parametros.Add("IdTime", 1);
				break;
			case 9:
				_parametros.Add("VersaoApp", Application.version);
				_parametros.Add("IdTime", 0);
				break;
			case 10:
				_parametros.Add("VersaoApp", Application.version);
				_parametros.Add("IdTime", 1);
				break;
			case 11:
				_parametros.Add("VersaoApp", Application.version);
				_parametros.Add("IdTime", 2);
				break;
			case 12:
				_parametros.Add("VersaoApp", Application.version);
				_parametros.Add("IdTime", 3);
				break;
		}
		_Pegar("TestePing", _parametros, (bool sucesso, string retorno) => {
			if(sucesso) {
                JSONNode json = _GetJson("TestePing", retorno);

                // When the reply does not parse or lacks a field, the per-step checks are skipped
                // but the chain still advances below.
                if (json != null && _TestaCamposJson("TestePing", json, new List<string>() { "Sucesso", "Mensagem", "ButtonText", "Url" })) {
					// Steps 0, 2, 8 and 12 expect "Sucesso" false and no "ok" in the reply's message.
					// Steps 3–7 and 9–11 expect it true. Step 1 has no check.
					switch(_myStep) {
						case 0:                            
                            if (json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing sem parametros, campo 'Sucesso' veio true\nvalor: "+ retorno);
							} else if(json["Mensagem"].Value.ToLower().Contains("ok")) {
								Debug.LogError("Erro no TestePing sem parametros, retorno contem 'ok' e permitira apps antigos rodarem\nvalor: " + retorno);
							}
							break;
						case 2:
							if(json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing apenas com id time, campo 'Sucesso' veio true\nvalor: " + retorno);
							} else if(json["Mensagem"].Value.ToLower().Contains("ok")) {
								Debug.LogError("Erro no TestePing apenas com id time, retorno contem 'ok' e permitira apps antigos rodarem\nvalor: " + retorno);
							}
							break;
						case 3:
							if(!json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing versao 2.3.2, campo 'Sucesso' veio false\nvalor: " + retorno);
							}
							break;
						case 4:
							if(!json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing versao 2.3, campo 'Sucesso' veio false\nvalor: " + retorno);
							}
							break;
						case 5:
							if(!json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing versao 2.2.1, campo 'Sucesso' veio false\nvalor: " + retorno);
							}
							break;
						case 6:
							if(!json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing versao 2.2, campo 'Sucesso' veio false\nvalor: " + retorno);
							}
							break;
						case 7:
							if(!json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing versao 2.1, campo 'Sucesso' veio false\nvalor: " + retorno);
							}
							break;
						case 8:
							if(json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing versao 2.0.86, campo 'Sucesso' veio false\nvalor: " + retorno);
							} else if(json["Mensagem"].Value.ToLower().Contains("ok")) {
								Debug.LogError("Erro no TestePing versao 2.0.86, retorno contem 'ok' e permitira apps antigos rodarem\nvalor: " + retorno);
							}
							break;
						case 9:
							if(!json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing id time 0, campo 'Sucesso' veio false\nvalor: " + retorno);
							}
							break;
						case 10:
							if(!json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing id time 1, campo 'Sucesso' veio false\nvalor: " + retorno);
							}
							break;
						case 11:
							if(!json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing id time 2, campo 'Sucesso' veio false\nvalor: " + retorno);
							}
							break;
						case 12:
							if(json["Sucesso"].AsBool) {
								Debug.LogError("Erro no TestePing id time 3, campo 'Sucesso' veio true\nvalor: " + retorno);
							} else if(json["Mensagem"].Value.ToLower().Contains("ok")) {
								Debug.LogError("Erro no TestePing apenas com id time, retorno contem 'ok' e permitira apps antigos rodarem\nvalor: " + retorno);
							}
							break;
					}
				}

				// Logged after every successful request, whether or not the checks above logged
				// errors; an absent parameter shows as empty.
				Debug.Log("TestePing ok, com configurações abaixo:\n" +
					"VersaoApp: " + (_parametros.ContainsKey("VersaoApp") ? _parametros["VersaoApp"] : string.Empty) + ", " +
					"IdTime: " + (_parametros.ContainsKey("IdTime") ? _parametros["IdTime"] : string.Empty));
				
				// Recursion through the callback keeps requests sequential: step 12's reply makes
				// _myStep 13 and ends the chain.
				_myStep++;
				if(_myStep <= 12) {
					_TestarPing();
				} else {
					Debug.Log("TestePing concluído, próximo teste");
				}

			} else {
				// A transport error ends the chain without running the later steps.
				_myStep = 0;
				Debug.Log("TestePing com erros, próximo teste");
				return;
			}
		});
	}

	/// <summary>
	/// Appends the action name straight to url. The coroutine runs on this component and stops if
	/// the component is destroyed.
	/// </summary>
	private void _Pegar(string action, Dictionary<string, object> _formulario, BoolStringDelegate retorno) {
		StartCoroutine(_Requisicao(url + action, _formulario, retorno));
	}

	private IEnumerator _Requisicao(string url, Dictionary<string, object> form, BoolStringDelegate retorno) {
		WWWForm _form = new WWWForm();
		foreach(KeyValuePair<string, object> entry in form) {
            // Boxed ints go through the int overload. Every other value is cast to string, so a
            // value of another type would throw InvalidCastException and end the coroutine before
            // sending.
            if (entry.Value.GetType().Equals(typeof(int))) {
                _form.AddField(entry.Key, (int)entry.Value);
			} else {
				_form.AddField(entry.Key, (string)entry.Value);
			}
		}
		WWW _www = new WWW(url, _form);
		// Suspends until the request completes, then checks error before reading text.
		yield return _www;
		if(!string.IsNullOrEmpty(_www.error)) {
			// Rebuilds a query-string form of the request only for the error log, joining pairs
			// with '&' and applying no URL encoding; step 4, for example, logs the url plus
			// TestePing?VersaoApp=2.3&IdTime=1.
			StringBuilder _stringBuilder = new StringBuilder(url);
			_stringBuilder.Append('?');
			int index = 0;
			foreach(KeyValuePair<string, object> entry in form) {
				_stringBuilder.Append(entry.Key);
				_stringBuilder.Append('=');
				_stringBuilder.Append(entry.Value.ToString());
				if(index < form.Count - 1) {
					_stringBuilder.Append('&');
				}
				index++;
			}
			Debug.LogError("Erro na requisicao: " + _www.error + "\nurl: " + _stringBuilder.ToString());
			// Failure is reported with an empty body, which the caller treats as the end of the
			// chain.
			retorno(false, string.Empty);
		} else {
			retorno(true, _www.text);
		}
	}

	/// <summary>
	/// Turns a parse exception into a logged error and a null result, which callers must check
	/// before reading fields.
	/// </summary>
	private JSONNode _GetJson(string nomeMetodo, string dados) {
		JSONNode json;
		try {
			json = JSON.Parse(dados);
		} catch(Exception ex) {
			Debug.LogError("Erro ao fazer parse em " + nomeMetodo + ": " + ex.Message + "\nretorno: " + dados);
			return null;
		}
		return json;
	}

	/// <summary>
	/// Returns false at the first field missing from the reply, logging the full required list.
	/// Otherwise it returns true, including for an empty list.
	/// </summary>
	private bool _TestaCamposJson(string nomeAction, JSONNode json, List<string> campos) {
		foreach(string campo in campos) {
			// A key missing from the reply counts as null here.
			if(json[campo] == null) {
				StringBuilder _sb = new StringBuilder("Erro no retorno de ");
				_sb.Append(nomeAction);
				_sb.Append(", um campo inexistente\nCampos necessarios: '");
				foreach(string _campoNecessario in campos) {
					_sb.Append(_campoNecessario);
					_sb.Append("'");
					// Adds the separator after every name but the last, giving 'Sucesso',
					// 'Mensagem', 'ButtonText', 'Url' for the TestePing list. FindIndex takes the
					// first match, so a repeated name is placed by its first position.
					if(campos.FindIndex(a => a.Equals(_campoNecessario)) < campos.Count - 1) {
						_sb.Append(", '");
					}
				}
				_sb.Append("\nvalor: " + json.ToString());
				Debug.LogError(_sb.ToString());
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Base address shared by all requests; the action name is appended with no separator, so it
	/// must end with a slash.
	/// </summary>
	public static string url = "http://webservice.example/public/";

	/// <summary>
	/// Callback shape for _Pegar and _Requisicao: a success flag, then the reply body, or an empty
	/// string on failure.
	/// </summary>
	public delegate void BoolStringDelegate(bool a, string b);

}
