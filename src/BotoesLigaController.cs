/*
 * Drives the header buttons of an open league screen. Initialize reads the league's name and owner
 * from StaticData.rankings and shows either the owner's menu button or the leave button. _Voltar
 * uses the static emOpcoesDeLiga flag to choose between going back to the league and going back to
 * the league list. _FecharOuSairLiga asks for confirmation and calls the webservice. On success it
 * drops the league from StaticData.minhasLigas, StaticData.rankings and the stored positions
 * string, then returns to the list.
 */
using System;
using System.Collections.Generic;
using AppData;
using AppData.DataTypes;
using UnityEngine;
using UnityEngine.UI;

public class BotoesLigaController : MonoBehaviour
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	private static BotoesLigaController _myInstance;

	public GameObject myRoot;
	public Text tituloNomeLiga;
	public GameObject botaoMenuLiga;
	public GameObject botaoSairLiga;

	public static bool emOpcoesDeLiga = false;

	private int _myIdLiga;
	private bool _myDonoLiga;
	//#########################################################################
	// PROPERTIES
	//#########################################################################
	public static BotoesLigaController instance{
		// Looked up once with FindObjectOfType and then cached; returns null while no such
		// component is in the scene.
		get{
			if(_myInstance == null){
				_myInstance = FindObjectOfType<BotoesLigaController>();
			}
			return _myInstance;
		}
	}
    //#########################################################################
    // METHODS
    //#########################################################################
    public void Initialize(int idLiga){
		_myIdLiga = idLiga;
		_myDonoLiga = false;
		// An id missing from rankings leaves the title text as it was and counts the user as not
		// the owner, so the leave button shows.
		if(StaticData.rankings.ContainsKey(idLiga)){
			tituloNomeLiga.text = StaticData.rankings[idLiga].nomeLiga;
			_myDonoLiga = StaticData.rankings[idLiga].idDono == StaticData.idUsuario;
		}
		botaoMenuLiga.SetActive(_myDonoLiga);
		botaoSairLiga.SetActive(!_myDonoLiga);
        myRoot.SetActive(true);
    }

	public void _Voltar(){
		Debug.Log("VOLTAR: " + emOpcoesDeLiga);
		// Clearing the flag after showing the league makes the next back press go to the league
		// list.
		if(emOpcoesDeLiga){
			LigasController.instance._MostrarLiga(_myIdLiga);
			emOpcoesDeLiga = false;
		}else{
        	TelasController.instance.telaRanking.rootCanvas.SetActive(false);
        	LigasController.instance._MostrarMinhasLigas();
		}
	}

	/// <summary>
	/// fecharLiga is only passed on to the webservice; the local cleanup is the same for closing
	/// and for leaving.
	/// </summary>
	public void _FecharOuSairLiga(bool fecharLiga){
	    PopupController.instance.MostrarConfirmarAcao("Tem certeza?", ()=>{
			WebserviceController.instance.FecharOuSairLiga(_myIdLiga, fecharLiga, (bool sucesso)=>{
				if(sucesso){
					// Calling break right after Remove keeps the foreach from advancing over the
					// changed list.
					foreach (MinhasLigasData data in StaticData.minhasLigas)
					{
						if(data.id == _myIdLiga){
							StaticData.minhasLigas.Remove(data);
							removeLigaPlayerPrefs(_myIdLiga);
							break;
						}
					}
	    			// Runs even when the league was not found in minhasLigas.
	    			StaticData.rankings.Remove(_myIdLiga);
		        	TelasController.instance.telaRanking.rootCanvas.SetActive(false);
		        	LigasController.instance._MostrarMinhasLigas();
				}
			});
		});
	}

	/// <summary>
	/// Reads the string as ';'-separated groups of three fields, the first being a league id, and
	/// rebuilds it without the groups of idLiga. For example, "5;2;3;7;1;4" with idLiga 7 becomes
	/// "5;2;3", and an empty string stays empty.
	/// </summary>
	private void removeLigaPlayerPrefs(int idLiga){
        string oldData = PlayerPrefs.GetString("PosicoesLigaAnterior" + ConfiguracaoTime.instance.idTime);
        string[] splitted = oldData.Split(';');

        string newData = string.Empty;

        int index = 0;
        int count = 0;
        bool isIdLiga = false;
        foreach (string data in splitted)
        {
            if(index == 0){
                isIdLiga = idLiga.ToString() == data;
                if(!isIdLiga){
                    // count is the number of groups kept so far, so only groups after the first
                    // get a leading ';'.
                    if(count > 0) newData += ";";
                    newData += data;
                }
                index++;
            }else if(index == 1){
                if(!isIdLiga){
                    newData += ";" + data + ";";
                }
                index++;
            }else{
                if(!isIdLiga){
                    newData += data;
                    count++;
                }
                index=0;
                isIdLiga = false;
            }
        }

        PlayerPrefs.SetString("PosicoesLigaAnterior" + ConfiguracaoTime.instance.idTime, newData);
	}

	public void _AbrirMenuLiga(){
		PopupController.instance.MostrarMenuLiga();
	}
    //#########################################################################
    // EVENTS
    //#########################################################################
}
