/*
 * On Awake, colors this Text with a team color, or with outraCor when the configured team id is in
 * the times list. If there is an Outline, it also gets a color. The component then removes itself,
 * so this runs once, and nothing changes when no configuration instance exists yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrocaCorText : MonoBehaviour {

	public int novaCor;
    public int novaCorOutline;

    public bool outraCorParaTimes;
    public int outraCor;
    public string times;

	void Awake ()
	{
		if (ConfiguracaoTime.instance != null)
		{
		    int corEscolhida = novaCor;

            if (outraCorParaTimes)
            {
                // Semicolons, commas and hyphens all act as separators. Entries that are empty or
                // not numeric fail TryParse and are skipped.
                string[] timesString = times.Split(System.Convert.ToChar(";"), System.Convert.ToChar(","), System.Convert.ToChar("-"));

                for (int i=0; i < timesString.Length; i++)
                {
                    int idDoTime = 0;
                    if (int.TryParse(timesString[i], out idDoTime))
                    {
                        // For times "3;7-12" and idTime 7, the entries 3, 7 and 12 are checked,
                        // and 7 selects outraCor.
                        if (idDoTime == ConfiguracaoTime.instance.idTime)
                        {
                            corEscolhida = outraCor;
                            break;
                        }
                    }
                }
            }

            Text text = gameObject.GetComponent<Text>();
            Color newColor = ConfiguracaoTime.instance.GetColor(corEscolhida);
            newColor.a = text.color.a;
            text.color = newColor;

            Outline outline = gameObject.GetComponent<Outline>();
            if (outline != null)
            {
                // The outline takes the configured color with its configured alpha. Only the text
                // color keeps its original alpha.
                outline.effectColor = ConfiguracaoTime.instance.GetColor(novaCorOutline);
            }
        }
		Destroy (this);
	}
}
