using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneIfVideoNotAvailable : MonoBehaviour {
    public string scene;

    // Use this for initialization
    void Awake () {
        // Get the current video settings
        var objPhotoSphere = GameObject.Find("PhotoSphere");
        // Without PhotoSphere or its VideoSettings nothing is checked and this scene stays.
        if (objPhotoSphere == null) {
            return;
        }
        var videoSettings = objPhotoSphere.GetComponent<VideoSettings>();
        if (videoSettings == null) {
            return;
        }

        var videoURL = Settings.Instance.VideoDirectory + videoSettings.url;
        var fileProtocolIndex = videoURL.IndexOf("file://");
        videoURL = fileProtocolIndex < 0 ? videoURL : videoURL.Substring(fileProtocolIndex + "file://".Length);

        if (System.IO.File.Exists(videoURL) == false) {
            SceneManager.LoadScene(scene);
        }
    }
}
