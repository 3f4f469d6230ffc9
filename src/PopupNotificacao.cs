/*
 * Shows a brief message that fades in, stays visible, then fades out and deactivates its
 * GameObject. One coroutine drives this by stepping a small state machine once per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopupNotificacao : MonoBehaviour
{
    public Text textMensagem;
    public Image fundoMensagem;

    public float tempoFadeIn = 0.3f;
    public float tempoExibindo = 2f;
    public float tempoFadeOut = 1f;

    private int _myStep;
    private float _myContadorTempo;

    public void Abrir( string mensagem)
    {
        textMensagem.text = mensagem;
        // Stopping the running fade lets a new message start again from full transparency instead
        // of competing with the old fade.
        StopAllCoroutines();
        StartCoroutine(_MyAtualizaFade());
    }

    IEnumerator _MyAtualizaFade()
    {
        Color _corText = textMensagem.color; 
        Color _corFundo = fundoMensagem.color;
        
        _corText.a = 0;
        _corFundo.a = 0;
        textMensagem.color = _corText;
        fundoMensagem.color = _corFundo;

        _myStep = 0;
        _myContadorTempo = 0;
        // Step 0 fades in, 1 holds, 2 fades out and 3 ends, and the text and background always
        // share one alpha. With tempoFadeIn 0.3 at 60 frames per second, each frame adds about
        // 0.056, so full opacity takes about 18 frames.
        while (_myStep < 3)
        {
            switch (_myStep)
            {
                case 0:
                    _corText.a += Time.deltaTime / tempoFadeIn;
                    _corFundo.a = _corText.a;
                    if (_corText.a >= 1)
                    {
                        _corText.a = 1;
                        _corFundo.a = 1;
                        _myStep = 1;
                    }
                    textMensagem.color = _corText;
                    fundoMensagem.color = _corFundo;
                    
                    break;
                case 1:
                    _myContadorTempo += Time.deltaTime;
                    // A touch or a held left mouse button ends the hold early.
                    if (_myContadorTempo >= tempoExibindo || Input.touchCount > 0 || Input.GetMouseButton(0))
                    {
                        _myStep = 2;
                    }
                    break;
                case 2:
                    _corText.a -= Time.deltaTime / tempoFadeOut;
                    _corFundo.a = _corText.a;
                    if (_corText.a <= 0)
                    {
                        // Deactivating the GameObject also stops this coroutine. The last alpha is
                        // never written back, but the next Abrir resets it to zero.
                        gameObject.SetActive(false);
                        _myStep = 3;
                        yield break;
                    }
                    textMensagem.color = _corText;
                    fundoMensagem.color = _corFundo;
                    break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
