// Stand-in for the Unity engine's downloaded textures (UnityEngine WWW.texture, UnityEngine.Networking
// UnityWebRequestTexture and DownloadHandlerTexture): the downloaded bytes loaded as a Texture2D (see LoadImage). Data
// that isn't an image gives Unity's 8×8 error texture, as WWW does.
using UnityEngine.Networking;

namespace UnityEngine
{
    public partial class WWW
    {
        /// <summary>A new texture from the downloaded image, once the download is done.</summary>
        public Texture2D texture
        {
            get
            {
                if (!isDone) return null;
                var tex = new Texture2D(2, 2);
                LoadImageIntoTexture(tex);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (!texture.LoadImage(bytes)) { texture.m_Width = 8; texture.m_Height = 8; }
        }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>The downloaded image as a texture; null when the bytes aren't an image.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var tex = new Texture2D(2, 2);
            return www.downloadHandler != null && tex.LoadImage(www.downloadHandler.data) ? tex : null;
        }
    }
}
