/// <summary>
/// Plain data holder pairing a video id with its URL.
/// </summary>
public class Video
{
    public int id;
    public string url;
}
