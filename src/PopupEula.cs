/*
 * Shows the terms of use from AppData.StaticData, downloading them first when they are empty. When
 * the accept or refuse button closes the popup, it runs the matching callback stored by
 * Initialize. Text longer than 16000 characters is split by line across two Text components, and
 * the scroll content is resized after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using UnityEngine.UI;

public class PopupEula : PopupBase
{

    public Text textEula1;
    public Text textEula2;

    public ScrollRect scrollRect;

    private Delegates.EmptyDelegate _MyOnAceitar;
    private Delegates.EmptyDelegate _MyOnRecusar;

    public void Initialize(Delegates.EmptyDelegate onAceitar, Delegates.EmptyDelegate onRecusar)
    {
        _MyOnAceitar = onAceitar;
        _MyOnRecusar = onRecusar;

        string textoEula = AppData.StaticData.termosDeUso;

        if(!string.IsNullOrEmpty(textoEula))
        {
            _MyColocarTexto(textoEula);
        }
        else
        {
            // The callback reads termosDeUso again, so it depends on PegarEULA having stored the
            // text there.
            WebserviceController.instance.PegarEULA(() => 
            {
                _MyColocarTexto(AppData.StaticData.termosDeUso);
            });
        }
        
    }
    public void _Fechar()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
        {
            ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Geral.ConcordouEulaCadastro, 0);
        }
        PopupController.instance.FecharPopup(this);
        if (_MyOnRecusar != null)
        {
            _MyOnRecusar();
            // Each callback is cleared after it runs, so it fires at most once per Initialize.
            _MyOnRecusar = null;
        }
    }

    public void _Concordar()
    {
        PopupController.instance.FecharPopup(this);
        if (_MyOnAceitar != null)
        {
            _MyOnAceitar();
            _MyOnAceitar = null;
        }
    }

    private void _MyColocarTexto(string textoEula)
    {
        Debug.Log("tamanho do eula: " + textoEula.Length);
        if (textoEula.Length > 16000)
        {
            StringBuilder t1 = new StringBuilder(16000);
            StringBuilder t2 = new StringBuilder(16000);

            // Splitting on both characters turns each "\r\n" pair into two entries, the second one
            // empty, so each pair becomes two newlines.
            string[] linhas = textoEula.Split(new char[] { '\n', '\r' });
            for (int i = 0; i < linhas.Length; i++)
            {
                // Lines go to the first Text while it has fewer than 15500 characters, and every
                // later line goes to the second. The first Text can therefore pass 15500 by one
                // line.
                if (t1.Length < 15500)
                {
                    t1.Append(linhas[i]);
                    t1.Append('\n');
                }
                else
                {
                    t2.Append(linhas[i]);
                    t2.Append('\n');
                }
            }

            textEula1.text = t1.ToString();
            textEula2.gameObject.SetActive(true);
            textEula2.text = t2.ToString();

            StartCoroutine(_MyAjustaText());
        }
        else
        {
            textEula1.text = textoEula;
            textEula2.gameObject.SetActive(false);
        }
    }

    IEnumerator _MyAjustaText()
    {
        // Waits 0.1 seconds before reading the two Text heights, sizes the content to their sum,
        // then scrolls back to the top.
        yield return new WaitForSeconds(0.1f);
        scrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textEula1.rectTransform.rect.height + textEula2.rectTransform.rect.height);
        scrollRect.verticalNormalizedPosition = 1;
        System.GC.Collect();
    }
}
