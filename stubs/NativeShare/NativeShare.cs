// Stand-in for the NativeShare plugin (phone's share sheet): logs what would be shared and keeps the last call for tests.
public static class NativeShare {
    public static int ShareCount;
    public static string LastBody, LastFilePath;

    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText) {
        ShareCount++;
        LastBody = body;
        LastFilePath = filePath;
        UnityEngine.Debug.Log("NativeShare: subject=\"" + subject + "\" text=\"" + body + "\" file=" + (filePath ?? "none")
            + " url=" + (url ?? "none") + " type=" + mimeType + (chooser ? " chooser=\"" + chooserText + "\"" : ""));
    }
}
