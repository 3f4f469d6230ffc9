using UnityEngine;

/// <summary>
/// One downloaded banner: its id, picture and the URL a tap opens.
/// </summary>
public class Banner {
    public string id;
    public Sprite sprite;
    public string url;
}
