using UnityEngine;
using UnityEngine.UI;

public class TrocaCorText : MonoBehaviour {

	public int novaCor;
    public int novaCorOutline;

    /// <summary>
    /// times is a list of club ids separated by ';', ',' or '-'. Parts that fail to parse are
    /// skipped.
    /// </summary>
    public bool outraCorParaTimes;
    public int outraCor;
    public string times;

	void Awake ()
	{
		if (ConfiguracaoTime.instance != null)
		{
		    // This local shadows the outraCor field, which is read explicitly as this.outraCor
		    // when a listed id matches idTime.
		    int outraCor = novaCor;

            if (outraCorParaTimes)
            {
                // Example: "3;7-12" gives 3, 7 and 12.
                string[] timesString = times.Split(System.Convert.ToChar(";"), System.Convert.ToChar(","), System.Convert.ToChar("-"));

                for (int i=0; i < timesString.Length; i++)
                {
                    int idDoTime = 0;
                    if (int.TryParse(timesString[i], out idDoTime))
                    {
                        if (idDoTime == ConfiguracaoTime.instance.idTime)
                        {
                            outraCor = this.outraCor;
                            break;
                        }
                    }
                }
            }

            Text text = gameObject.GetComponent<Text>();
            Color newColor = ConfiguracaoTime.instance.GetColor(outraCor);
            Color transparency = text.color;
            newColor.a = transparency.a;
            text.color = newColor;

            // The outline colour always uses novaCorOutline, even when another colour was picked
            // for listed clubs.
            Outline outline = gameObject.GetComponent<Outline>();
            if (outline != null)
            {
                outline.effectColor = ConfiguracaoTime.instance.GetColor(novaCorOutline);
            }
        }
		Destroy (this);
	}
}
