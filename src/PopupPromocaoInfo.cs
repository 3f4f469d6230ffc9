/*
 * Fills in the bar's name, address and time window, with dates as day/month and times in 24-hour
 * form. When the start is still ahead of the local clock, both start and end are shown; otherwise
 * only the end is shown. _Fechar just deactivates this panel.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PopupPromocaoInfo : MonoBehaviour
{
    public Text nome;
    public Text endereco;
    public Text quando;
    

    public void Initialize(string nomeBar, string enderecoBar, DateTime inicio, DateTime termino)
    {
        nome.text = nomeBar;
        endereco.text = enderecoBar;
        if(inicio > DateTime.Now)
        {
            quando.text = "Dia " + inicio.ToString("dd/MM") + ", a partir de " + inicio.ToString("HH:mm") + "h\n" +
                "até dia " + termino.ToString("dd/MM") + ", " + termino.ToString("HH:mm") + "h";
        }
        else
        {
            quando.text = "Até dia " + termino.ToString("dd/MM") + ", " + termino.ToString("HH:mm") + "h";
        }
        
    }

    public void _Fechar()
    {
        gameObject.SetActive(false);
    }

}
