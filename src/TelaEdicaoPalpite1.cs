/*
 * Edits the score of the current prediction against the next match's opponent. Initialize takes
 * AppController.palpiteAtual and shows both team names and scores. The plus and minus handlers
 * step a score by one. The _AtualizarGols handlers parse the field text, clamp it to the range 0
 * through GameDataConstants.MaiorPlacarPermitido, and set which buttons can be used.
 */
using UnityEngine;
using UnityEngine.UI;
using AppData;
using AppData.DataTypes;

public class TelaEdicaoPalpite1 : MonoBehaviour
{
    public Text nomeMeuTime;
    public Text nomeOponente;
    public InputField placarMeuTime;
    public InputField placarOponente;
    public Button maisGolsMeuTime;
    public Button menosGolsMeuTime;
    public Button maisGolsOponente;
    public Button menosGolsOponente;

    /// <summary>
    /// Set by Initialize; every handler reads or writes it, so Initialize must run first.
    /// </summary>
    private Palpite _myPalpite;

    public GameObject rootCanvas
    {get{ return transform.root.gameObject;}}

    public void Initialize(){
        _myPalpite = AppController.palpiteAtual;

        nomeMeuTime.text = ConfiguracaoTime.instance.nomeDoTime;
        nomeOponente.text = StaticData.proximaPartida.oponente;

        placarMeuTime.text = _myPalpite.placarMeuTime.ToString();
        placarOponente.text = _myPalpite.placarOponente.ToString();

        // Minus starts disabled at 0, while plus is left in whatever state it had.
        menosGolsMeuTime.interactable = _myPalpite.placarMeuTime != 0;
        menosGolsOponente.interactable = _myPalpite.placarOponente != 0;
    }

    public void _AumentarGolsMeuTime(){
        // No bound is checked here and no button state changes; clamping happens in
        // _AtualizarGolsMeuTime, from the field text.
        _myPalpite.placarMeuTime = _myPalpite.placarMeuTime + 1;
        placarMeuTime.text = _myPalpite.placarMeuTime.ToString();
    }
    public void _DiminuirGolsMeuTime(){
        _myPalpite.placarMeuTime = _myPalpite.placarMeuTime - 1;
        placarMeuTime.text = _myPalpite.placarMeuTime.ToString();
    }
    public void _AumentarGolsOponente(){
        _myPalpite.placarOponente = _myPalpite.placarOponente + 1;
        placarOponente.text = _myPalpite.placarOponente.ToString();
    }
    public void _DiminuirGolsOponente(){
        _myPalpite.placarOponente = _myPalpite.placarOponente - 1;
        placarOponente.text = _myPalpite.placarOponente.ToString();
    }

    /// <summary>
    /// The argument is not read; the field text is parsed instead. An empty field, or a lone minus
    /// sign, returns early so the user can clear it while typing, and the old score is kept.
    /// </summary>
    public void _AtualizarGolsMeuTime(string gols){
        if(string.IsNullOrEmpty(placarMeuTime.text) || placarMeuTime.text == "-") return;

        // int.Parse throws on text that is not a whole number or that exceeds the int range.
        _myPalpite.placarMeuTime = int.Parse(placarMeuTime.text);

        // For example, "-2" becomes 0 with minus disabled, and a value at or above
        // MaiorPlacarPermitido is set to it with plus disabled; anything in between enables both
        // buttons.
        if(_myPalpite.placarMeuTime <= 0){
            _myPalpite.placarMeuTime = 0;
            maisGolsMeuTime.interactable = true;
            menosGolsMeuTime.interactable = false;
        }else if(_myPalpite.placarMeuTime >= GameDataConstants.MaiorPlacarPermitido){
            _myPalpite.placarMeuTime = GameDataConstants.MaiorPlacarPermitido;
            maisGolsMeuTime.interactable = false;
            menosGolsMeuTime.interactable = true;
        }else{
            maisGolsMeuTime.interactable = true;
            menosGolsMeuTime.interactable = true;
        }

        // Writing the clamped value back also normalises the text, so "007" shows as "7".
        placarMeuTime.text = _myPalpite.placarMeuTime.ToString();
    }

    /// <summary>
    /// Mirrors _AtualizarGolsMeuTime for the opponent's score.
    /// </summary>
    public void _AtualizarGolsOponente(string gols){
        if(string.IsNullOrEmpty(placarOponente.text) || placarOponente.text == "-") return;

        _myPalpite.placarOponente = int.Parse(placarOponente.text);

        if(_myPalpite.placarOponente <= 0){
            _myPalpite.placarOponente = 0;
            maisGolsOponente.interactable = true;
            menosGolsOponente.interactable = false;
        }else if(_myPalpite.placarOponente >= GameDataConstants.MaiorPlacarPermitido){
            _myPalpite.placarOponente = GameDataConstants.MaiorPlacarPermitido;
            maisGolsOponente.interactable = false;
            menosGolsOponente.interactable = true;
        }else{
            maisGolsOponente.interactable = true;
            menosGolsOponente.interactable = true;
        }

        placarOponente.text = _myPalpite.placarOponente.ToString();
    }
}
