// Stand-in for the native social-share plug-in: the compose view is logged, nothing is posted.
using UnityEngine;

public enum ServiceType { Twitter, Facebook }

public static class Native
{
    public static void PresentSocialComposeView(ServiceType service, string text, Texture2D image)
    {
        string size = image != null ? image.width + "x" + image.height : "none";
        Debug.Log("Native: " + service + " compose \"" + text + "\" image " + size);
    }
}
